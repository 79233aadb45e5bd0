using System;
using System.DirectoryServices;
using System.Linq;
using System.Security.Principal;
using System.Text;

namespace CalmeMex.ActiveDirectory;

public class AdUser : IDisposable
{
    /// <summary>
    /// Bit values of the userAccountControl attribute; of these, only ACCOUNTDISABLE is tested in
    /// this class.
    /// </summary>
    private enum UserFlags
    {
        SCRIPT = 0x0001,
        ACCOUNTDISABLE = 0x0002,
        HOMEDIR_REQUIRED = 0x0008,
        LOCKOUT = 0x0010,
        PASSWD_NOTREQD = 0x0020,
        PASSWD_CANT_CHANGE = 0x0040,
        ENCRYPTED_TEXT_PWD_ALLOWED = 0x0080,
        TEMP_DUPLICATE_ACCOUNT = 0x0100,
        NORMAL_ACCOUNT = 0x0200,
        INTERDOMAIN_TRUST_ACCOUNT = 0x0800,
        WORKSTATION_TRUST_ACCOUNT = 0x1000,
        SERVER_TRUST_ACCOUNT = 0x2000,
        DONT_EXPIRE_PASSWORD = 0x10000,
        MNS_LOGON_ACCOUNT = 0x20000,
        SMARTCARD_REQUIRED = 0x40000,
        TRUSTED_FOR_DELEGATION = 0x80000,
        NOT_DELEGATED = 0x100000,
        USE_DES_KEY_ONLY = 0x200000,
        DONT_REQ_PREAUTH = 0x400000,
        PASSWORD_EXPIRED = 0x800000,
        TRUSTED_TO_AUTH_FOR_DELEGATION = 0x1000000,
        PARTIAL_SECRETS_ACCOUNT = 0x04000000
    }

    private bool disposedValue;

    public DirectoryEntryWrapper UserDirectoryEntry { get; set; }
    /// <summary>
    /// Captured at construction so FetchCurrentUsersDirectoryEntry can bind by this account's SID;
    /// released in Dispose.
    /// </summary>
    private WindowsIdentity _identity = WindowsIdentity.GetCurrent();

    public AdUser() => FetchCurrentUsersDirectoryEntry();

    public AdUser(DirectoryEntry directoryEntry) => UserDirectoryEntry = new DirectoryEntryWrapper(directoryEntry);

    public AdUser(string emailUpnDomainName)
    {
        if (emailUpnDomainName.Split('\\').Count() == 2)
        {
            SetDirectoryEntryFromDomainUserName(emailUpnDomainName);
        }
        else
        {
            SetUsersDirectoryEntry(emailUpnDomainName);
        }
    }

    public static string CurrentUserSamAccountName
    {
        get
        {
            using var identity = WindowsIdentity.GetCurrent();
            // Drops everything up to and including the first backslash. With no backslash, IndexOf
            // gives -1, so Remove(0, 0) returns the whole name.
            return identity.Name.Remove(0, identity.Name.IndexOf('\\') + 1);
        }
    }

    /// <summary>
    /// A local account reports the machine name as its domain, so a match means the account is not
    /// a domain user.
    /// </summary>
    public static bool CurrentUserIsDomainUser => !Environment.UserDomainName.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);

    public void FetchCurrentUsersDirectoryEntry()
    {
        UserDirectoryEntry?.Close();
        UserDirectoryEntry?.Dispose();
        UserDirectoryEntry = null;

        // For a local account the entry stays null instead of raising an error.
        if (!CurrentUserIsDomainUser)
            return;

        try
        {
            // Binds by the SID's string form. A DirectoryServicesCOMException leaves the entry
            // null.
            UserDirectoryEntry = new DirectoryEntryWrapper(new DirectoryEntry($"LDAP://<SID={_identity.User}>"));
        }
        catch (DirectoryServicesCOMException)
        { // can be (not limited to) "The requested object exists".
            // Ignore.
        }
    }

    private void SetUsersDirectoryEntry(string emailOrUpn)
    {
        UserDirectoryEntry?.Close();
        UserDirectoryEntry?.Dispose();
        // Unlike FetchCurrentUsersDirectoryEntry, this route throws for a local account.
        if (!CurrentUserIsDomainUser)
        {
            throw new NotSupportedException("The process user must be a domain user for this to work.");
        }

        using var domain = new AdDomain();

        // Escaping stops characters in the input from changing the structure of the filter.
        var escapedEmailOrUpn = EscapeLdapFilterValue(emailOrUpn);
        using var domainEntry = new DirectoryEntry("LDAP://" + domain.DomainBaseDN);
        // Matches a user whose mail or userPrincipalName equals the input. FindOne keeps the first
        // hit if several match.
        using var searcher = new DirectorySearcher(domainEntry)
        {
            PageSize = 1000,
            Filter = $"(&(objectClass=user)(| (mail={escapedEmailOrUpn})(userPrincipalName={escapedEmailOrUpn})))"
        };
        var result = searcher.FindOne();

        if (result == null)
        {
            UserDirectoryEntry = null;
            return;
        }

        UserDirectoryEntry = new DirectoryEntryWrapper(result.GetDirectoryEntry());
        domainEntry.Close();
    }

    private void SetDirectoryEntryFromDomainUserName(string domainUserName)
    {
        UserDirectoryEntry?.Close();
        UserDirectoryEntry?.Dispose();
        UserDirectoryEntry = null;
        var parts = domainUserName.Split('\\');
        // Repeats the constructor's format check for callers that reach this method directly.
        if (parts.Count() != 2)
        {
            throw new ArgumentException("Domain UserName not in format domain\\username");
        }
        var domainName = parts[0];
        var userName = parts[1];

        // Uses the domain part of the input as the LDAP server path, so the search runs in the
        // named domain.
        using var domainDirectory = new DirectoryEntry("LDAP://" + domainName);
        using var searcher = new DirectorySearcher(domainDirectory)
        {
            PageSize = 1000,
            Filter = $"(&(objectClass=user)(sAMAccountName={EscapeLdapFilterValue(userName)}))"
        };
        var result = searcher.FindOne();

        if (result == null)
        {
            return;
        }

        UserDirectoryEntry = new DirectoryEntryWrapper(result.GetDirectoryEntry());
        domainDirectory.Close();
    }

    /// <summary>
    /// Replaces the four filter metacharacters and NUL with backslash-hex escapes, e.g. "a*b(c)"
    /// becomes "a\2ab\28c\29". A null input returns null.
    /// </summary>
    internal static string EscapeLdapFilterValue(string value)
    {
        if (value == null)
        {
            return null;
        }

        var builder = new StringBuilder(value.Length);
        foreach (var c in value)
        {
            switch (c)
            {
                case '\\': builder.Append("\\5c"); break;
                case '*': builder.Append("\\2a"); break;
                case '(': builder.Append("\\28"); break;
                case ')': builder.Append("\\29"); break;
                case '\0': builder.Append("\\00"); break;
                default: builder.Append(c); break;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Only this getter tolerates a null entry. The others below dereference UserDirectoryEntry and
    /// throw when no user was found.
    /// </summary>
    public string AdObjectGuid => UserDirectoryEntry?.entry.Guid.ToString();
    public string Email => AdProperties.Email(UserDirectoryEntry.entry);
    public string SamAccountName => AdProperties.SamAccountName(UserDirectoryEntry.entry);
    public string UPN => AdProperties.UPN(UserDirectoryEntry.entry);
    public string UsersForenameSurname => AdProperties.UsersForenameSurname(UserDirectoryEntry.entry);
    public string WhenCreated => AdProperties.WhenCreated(UserDirectoryEntry.entry);
    public int UserAccountControl => AdProperties.UserAccountControlInteger(UserDirectoryEntry);

    /// <summary>
    /// 514 (0x202) &amp; 2 gives 2, so the account counts as disabled; 512 &amp; 2 gives 0, so it
    /// does not.
    /// </summary>
    public bool AccountDisabled => Convert.ToBoolean(UserAccountControl & (int)UserFlags.ACCOUNTDISABLE);

    /// <summary>
    /// disposedValue makes repeat calls do nothing. Managed members are released only when
    /// disposing is true.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _identity?.Dispose();
                _identity = null;

                UserDirectoryEntry?.Close();
                UserDirectoryEntry?.Dispose();
                UserDirectoryEntry = null;
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
