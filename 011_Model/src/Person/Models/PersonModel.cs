namespace CalmeMex.Model.Common.Models
{
#region Using Directives

using System.Collections.Generic;
using CalmeMex.Model.Common.Models.SAML;

#endregion

/// <summary>
/// Models the details about a person.
/// </summary>
public class PersonModel : PartyModel
{
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PersonModel" /> class.
    /// </summary>
    public PersonModel()
    {
        this.PasswordStrengths = new PasswordStrengthModel();
        this.PermissionProfiles = new Dictionary<string, AccountPermissionProfileModel>();
    }

    #endregion

    #region Instance Properties

    /// <summary>
    /// Gets or sets a value defining the person as a party type for the crypto engine.
    /// </summary>
    /// <value>
    /// The type of the party.
    /// </value>
    public int PartyTypeId { get; set; }

    /// <summary>
    /// Gets or sets a string that describes the role of the person.
    /// </summary>
    /// <value>
    /// The account role.
    /// </value>
    public string AccountRole { get; set; }

    /// <summary>
    /// Gets or sets the authentication user id.
    /// </summary>
    /// <value>
    /// The authentication user id.
    /// </value>
    public int SystemUserId { get; set; }

    /// <summary>
    /// Gets or sets the email.
    /// </summary>
    /// <value>
    /// The email.
    /// </value>
    public string Email { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [email confirmed].
    /// </summary>
    /// <value>
    /// <c>true</c> if [email confirmed]; otherwise, <c>false</c>.
    /// </value>
    public bool EmailConfirmed { get; set; }

    /// <summary>
    /// Gets or sets the phone number.
    /// </summary>
    /// <value>
    /// The phone number.
    /// </value>
    public string PhoneNumber { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is active.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool IsActive { get; set; }
    
    /// <summary>
    /// Gets or sets the first name.
    /// </summary>
    /// <value>
    /// The first name.
    /// </value>
    public string FirstName { get; set; }

    /// <summary>
    /// Gets or sets the last name.
    /// </summary>
    /// <value>
    /// The last name.
    /// </value>
    public string LastName { get; set; }

    /// <summary>
    /// Gets or sets the salutation.
    /// </summary>
    /// <value>
    /// The salutation.
    /// </value>
    public string Salutation { get; set; }

    /// <summary>
    /// Gets the password strengths.
    /// </summary>
    /// <value>
    /// The password strengths.
    /// </value>
    public PasswordStrengthModel PasswordStrengths { get; private set; }

    /// <summary>
    /// Gets or sets the account id.
    /// </summary>
    /// <value>
    /// The account id.
    /// </value>
    public int AccountId { get; set; }

    /// <summary>
    /// Gets or sets the authentication user status id.
    /// </summary>
    /// <value>
    /// The authentication user status id.
    /// </value>
    public int SystemUserStatusId { get; set; }

    /// <summary>
    /// Gets or sets the pass phrase salt in Base64.
    /// </summary>
    /// <value>
    /// The pass phrase salt in Base64.
    /// </value>
    public string PassPhraseSaltBase64 { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [is google authenticator enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [is google authenticator enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool IsGoogleAuthenticatorEnabled { get; set; }

    /// <summary>
    /// Gets or sets the roles.
    /// </summary>
    /// <value>
    /// The roles.
    /// </value>
    public List<LightPartyRoleModel> Roles { get; set; }

    /// <summary>
    /// Gets or sets the account directory id.
    /// </summary>
    /// <value>
    /// The account directory id.
    /// </value>
    public int? AccountDirectoryId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is AAP administrator or owner.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is AAP administrator or owner; otherwise, <c>false</c>.
    /// </value>
    public bool IsAdminOrOwner
    {
        get { return this.HasRole((int)AccountRoleTypes.Administrator) || this.HasRole((int)AccountRoleTypes.Owner); }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has passphrase.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has passphrase otherwise, <c>false</c>.
    /// </value>
    public bool HasPassPhraseSet
    {
        get { return !string.IsNullOrEmpty(this.PassPhraseSaltBase64); }
    }
    #endregion

    #region Instance Methods

    /// <summary>
    /// Determines whether this instance has role.
    /// </summary>
    /// <param name="accountRoleTypeId">The account role type identifier.</param>
    /// <returns>
    ///   <c>true</c> if this instance has role; otherwise, <c>false</c>.
    /// </returns>
    public bool HasRole(int accountRoleTypeId)
    {
        if (this.Roles == null)
        {
            return false;
        }

        foreach (var item in this.Roles)
        {
            if (item.AccountRoleTypeId == accountRoleTypeId)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region SAML

    /// <summary>
    /// Gets or sets the SAML user configuration.
    /// </summary>
    /// <value>
    /// The SAML user configuration.
    /// </value>
    public SamlAppUserModel SAMLUserConfiguration { get; set; }

    #endregion

    #region Permissions

    /// <summary>
    /// Gets or sets the permission profiles.
    /// </summary>
    /// <value>
    /// The permission profiles.
    /// </value>
    public Dictionary<string, AccountPermissionProfileModel> PermissionProfiles { get; set; }

    #endregion
}
}
