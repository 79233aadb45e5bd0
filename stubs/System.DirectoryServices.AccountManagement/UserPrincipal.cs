// Stand-in for System.DirectoryServices.AccountManagement (absent from Mono): UserPrincipal, read from and written to the directory over
// Novell.Directory.Ldap as AD keeps a user: Enabled is userAccountControl without ACCOUNTDISABLE (2), UserCannotChangePassword is its
// PASSWD_CANT_CHANGE (0x40), locked out is lockoutTime above 0, AccountExpirationDate is accountExpires (0 and 0x7FFFFFFFFFFFFFFF: never),
// PermittedLogonTimes logonHours, PermittedWorkstations userWorkstations.
// ChangePassword binds as the user with the old password and, as the user, replaces userPassword (and pwdLastSet with now); SetPassword
// does the same as the context's account (a Domain Admin on the AD stand-in); UnlockAccount sets lockoutTime to 0, ExpirePasswordNow
// pwdLastSet to 0. Failures carry AD's HResults in InnerException: a wrong old password is a PasswordException with 0x80070056, a password
// the server refuses one with 0x800708C5; changing a locked-out account's password is a PrincipalOperationException with 0x80070775.
// UserPrincipal.Current is the domain user whose sAMAccountName is the process's user name (Mono has no Windows logon).
using System.Collections.Generic;
using System.Runtime.InteropServices;
using N = Novell.Directory.Ldap;

namespace System.DirectoryServices.AccountManagement
{
    public class UserPrincipal : Principal
    {
        private const int AccountDisable = 0x2;
        private const int PasswordCannotChange = 0x40;

        public UserPrincipal(PrincipalContext context) : base(context)
        {
        }

        internal override string ClassFilter => "(objectClass=user)";

        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue) =>
            (UserPrincipal)Find(context, "(objectClass=user)", identityType, identityValue);

        public static UserPrincipal Current
        {
            get
            {
                var context = new PrincipalContext(ContextType.Domain, null, null);
                return FindByIdentity(context, IdentityType.SamAccountName, Environment.UserName)
                       ?? throw new PrincipalOperationException($"No domain user has the current user's name ({Environment.UserName}).", null);
            }
        }

        public string EmailAddress
        {
            get => Value("mail");
            set => Set("mail", value);
        }

        public bool? Enabled => long.TryParse(Value("userAccountControl"), out long flags) ? (flags & AccountDisable) == 0 : (bool?)null;

        public bool UserCannotChangePassword => long.TryParse(Value("userAccountControl"), out long flags) && (flags & PasswordCannotChange) != 0;

        public DateTime? AccountExpirationDate =>
            long.TryParse(Value("accountExpires"), out long expires) && expires != 0 && expires != long.MaxValue ? DateTime.FromFileTimeUtc(expires) : (DateTime?)null;

        public byte[] PermittedLogonTimes => Bytes("logonHours");

        public PrincipalValueCollection<string> PermittedWorkstations =>
            new PrincipalValueCollection<string>(Value("userWorkstations")?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0]);

        public bool IsAccountLockedOut() => long.TryParse(Value("lockoutTime"), out long lockedAt) && lockedAt > 0;

        public void ChangePassword(string oldPassword, string newPassword)
        {
            if (IsAccountLockedOut())
                throw new PrincipalOperationException("The referenced account is currently locked out and may not be logged on to.",
                    new COMException("The referenced account is currently locked out and may not be logged on to.", unchecked((int)0x80070775)));
            if (string.IsNullOrEmpty(oldPassword))
                throw WrongPassword();
            N.LdapConnection connection;
            try
            {
                connection = Context.Connect(DistinguishedName, oldPassword);
            }
            catch (N.LdapException e) when (e.ResultCode == N.LdapException.INVALID_CREDENTIALS)
            {
                throw WrongPassword();
            }
            catch (N.LdapException e)
            {
                throw PrincipalOperationException.From(e);
            }
            try
            {
                Write(connection, NewPassword(newPassword));
            }
            finally
            {
                Ldap.Close(connection);
            }
        }

        public void SetPassword(string newPassword) => Context.Run(connection => Write(connection, NewPassword(newPassword)));

        public void UnlockAccount() => Context.Run(connection => Write(connection, new Dictionary<string, string> { ["lockoutTime"] = "0" }));

        public void ExpirePasswordNow() => Context.Run(connection => Write(connection, new Dictionary<string, string> { ["pwdLastSet"] = "0" }));

        private static Dictionary<string, string> NewPassword(string password) => new Dictionary<string, string>
        {
            ["userPassword"] = password ?? throw new ArgumentNullException(nameof(password)),
            ["pwdLastSet"] = DateTime.UtcNow.ToFileTimeUtc().ToString(),
        };

        private static PasswordException WrongPassword() => new PasswordException("The specified network password is not correct.",
            new COMException("The specified network password is not correct.", unchecked((int)0x80070056)));

        /// <summary>
        /// Replaces the values on the server and here
        /// </summary>
        private bool Write(N.LdapConnection connection, Dictionary<string, string> values)
        {
            var modifications = new List<N.LdapModification>();
            foreach (KeyValuePair<string, string> value in values)
                modifications.Add(new N.LdapModification(N.LdapModification.REPLACE, new N.LdapAttribute(value.Key, value.Value)));
            try
            {
                connection.Modify(DistinguishedName, modifications.ToArray());
            }
            catch (N.LdapException e) when (values.ContainsKey("userPassword")
                                            && (e.ResultCode == N.LdapException.CONSTRAINT_VIOLATION || e.ResultCode == N.LdapException.UNWILLING_TO_PERFORM))
            {
                throw new PasswordException("The password does not meet the password policy requirements.",
                    new COMException("The password does not meet the password policy requirements. " + e.LdapErrorMessage, unchecked((int)0x800708C5)));
            }
            catch (N.LdapException e)
            {
                throw PrincipalOperationException.From(e);
            }
            foreach (KeyValuePair<string, string> value in values)
                if (value.Key != "userPassword")
                    Attributes[value.Key] = new object[] { value.Value };
            return true;
        }
    }
}
