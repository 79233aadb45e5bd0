namespace CalmeMex.Model.Common.Models
{
#region Using Directives

using System.Collections.Generic;
using CalmeMex.Model.Common.Models.Account;

#endregion

/// <summary>
/// Models the details about an organisation.
/// </summary>
public class OrganisationModel : PartyModel
{
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="OrganisationModel" /> class.
    /// </summary>
    public OrganisationModel()
    {
        this.OrganisationMembers = new List<PersonModel>();
        this.PasswordStrength = new PasswordStrengthModel();
    }

    #endregion

    #region Instance Properties

    /// <summary>
    /// Gets or sets the name of the account.
    /// </summary>
    /// <value>The name of the account.</value>
    public string AccountName { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the account.
    /// </summary>
    /// <value>The identifier of the account.</value>
    public int AccountId { get; set; }

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string Identifier { get; set; }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets the logon message.
    /// </summary>
    /// <value>The logon message.</value>
    public string LogonMessage { get; set; }

    /// <summary>
    /// Gets or sets the number of employees.
    /// </summary>
    /// <value>The number of employees.</value>
    public int? NumberOfEmployees { get; set; }

    /// <summary>
    /// Gets or sets the registered users.
    /// </summary>
    /// <value>The registered users.</value>
    public int RegisteredUsers { get; set; }

    /// <summary>
    /// Gets or sets the total number of bookmarks.
    /// </summary>
    /// <value>The total number of bookmarks.</value>
    public int TotalNumberOfBookmarks { get; set; }

    /// <summary>
    /// Gets or sets the short code.
    /// </summary>
    /// <value>The short code.</value>
    public string ShortCode { get; set; }

    /// <summary>
    /// Gets or sets the activated users.
    /// </summary>
    /// <value>The activated users.</value>
    public int ActivatedUsers { get; set; }

    /// <summary>
    /// Gets or sets the bookmarks without details.
    /// </summary>
    /// <value>The bookmarks without details.</value>
    public int BookmarksWithoutDetails { get; set; }

    /// <summary>
    /// Gets or sets the count security question.
    /// </summary>
    /// <value>The count security question.</value>
    public int CountSecurityQuestion { get; set; }

    /// <summary>
    /// Gets the organisation members.
    /// </summary>
    /// <value>The organisation members.</value>
    public List<PersonModel> OrganisationMembers { get; private set; }

    /// <summary>
    /// Gets the password strength.
    /// </summary>
    /// <value>The password strength.</value>
    public PasswordStrengthModel PasswordStrength { get; private set; }

    /// <summary>
    /// Gets or sets the type of the account.
    /// </summary>
    /// <value>
    /// The type of the account.
    /// </value>
    public int AccountTypeId { get; set; }

    /// <summary>
    /// Gets or sets the parent account id.
    /// </summary>
    /// <value>
    /// The parent account id.
    /// </value>
    public int? ParentAccountId { get; set; }

    /// <summary>
    /// Gets or sets the migration business to account id.
    /// </summary>
    /// <value>
    /// The migration business to account id.
    /// </value>
    public int? MigrationBusinessToAccountId { get; set; }

    /// <summary>
    /// Gets or sets the RSA public.
    /// </summary>
    /// <value>
    /// The RSA public.
    /// </value>
        public string RsaPublic { get; set; }

    /// <summary>
    /// Gets or sets the password policy.
    /// </summary>
    /// <value>
    /// The password policy.
    /// </value>
        public PasswordPolicyModel PasswordPolicy { get; set; }

    /// <summary>
    /// Gets or sets the account settings of this account.
    /// </summary>
    /// <value>
    /// The account settings.
    /// </value>
        public List<SettingTypeAreaModel> AccountSettings { get; set; }

    /// <summary>
    /// Gets or sets the RSA private.
    /// </summary>
    /// <value>
    /// The RSA private.
    /// </value>
        public string RsaPrivate { get; set; }

    /// <summary>
    /// Gets or sets the manager email.
    /// </summary>
    /// <value>
    /// The manager email.
    /// </value>
        public string ManagerEmail { get; set; }

    /// <summary>
    /// Gets or sets the current API key.
    /// </summary>
    /// <value>
    /// The current API key.
    /// </value>
        public AccountApiAccessModel CurrentApiKey { get; set; }

    /// <summary>
    /// Gets or sets the account descendants.
    /// </summary>
    /// <value>
    /// The account descendants.
    /// </value>
        public List<Account.AccountNodeModel> AccountDescendants { get; set; }

    /// <summary>
    /// Gets or sets the aggregate admin sharing requests.
    /// </summary>
    /// <value>
    /// The aggregate admin sharing requests.
    /// </value>
        public List<AggregateAdminSharingRequestModel> AggregateAdminSharingRequests { get; set; }

    /// <summary>
    /// Gets or sets the password policy id.
    /// </summary>
    /// <value>
    /// The password policy id.
    /// </value>
    public int? PasswordPolicyId { get; set; }

    #endregion
}
}
