using System;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using Zxcvbn;

namespace CalmeMex.Model.Common.Bookmarks
{
    public abstract class BookmarkModel : IBookmarkModel
    {
        public int? AccountTemplateGroupCredentialId { get; set; }

        public string BackgroundColour { get; set; }

        /// <summary>
        /// If the bookmark has credentials associated with it.
        /// </summary>
        public virtual bool? CredentialsRequired { get; set; }

        /// <summary>
        /// Id of the app that the bookmark is associated with.
        /// </summary>
        public int DataSetId { get; set; }

        // We need to know if this data was changed by the server for
        // things like auto-detection and negation, which would mean
        // we need to push an update back to the DB.
        // This should not be serialised to any clients.
        public bool Dirty { get; set; }

        /// <summary>
        /// The ID of the app instance that this bookmark is using. This defines the set of Attributes that are
        /// associated with it.
        /// </summary>
        public int DataSetInstanceId { get; set; }

        /// <summary>
        /// Optionally null ID of the app template that this bookmark is using. If it is not null then DataSetInstanceTemplate
        /// will also not be null, and this is the template that was used to build it.
        /// </summary>
        public int? DataSetInstanceTemplateId { get; set; }

        /// <summary>
        /// The ID of the role that this bookmark relates to.
        /// </summary>
        public int DataSetInstanceRoleId { get; set; }

        public int PasswordStrength
        {
            get
            {
                if (!IsSaml &&
                    LockedBy == BookmarkLockMethod.None &&
                    Password != null)
                {
                    return Zxcvbn.Zxcvbn.MatchPassword(Password, null).Score + 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        // Could be null.
        public int? EnforcedAccountAppAccessPolicyId { get; set; }

        public string ExtraEncrypted1 { get; set; }

        public string ExtraEncrypted2 { get; set; }

        public bool IsDecrypted { get; set; }

        /// <summary>
        /// Signifies whether or not the associated app is using SAML. This will either
        /// control session states or SSO functionality.
        /// </summary>
        public bool IsSaml { get; set; }

        /// <summary>
        /// The key status ID that this bookmark is using. Must be either 1 or 2, and if 2
        /// then the bookmark credentials will be null.
        /// </summary>
        public int KeyStatusId { get; set; }

        /// <summary>
        /// Enum to the list of ways in which bookmarks can be locked.
        /// See definition of the enum for more details.
        /// </summary>
        public BookmarkLockMethod LockedBy { get; set; }

        /// <summary>
        /// Optionally null bool signifies whether or not this bookmark is using the password policy.
        /// </summary>
        public bool? MeetsPolicy { get; set; }

        /// <summary>
        /// Notes for that account associated with this bookmark
        /// </summary>
        public string Notes { get; set; }

        public bool OwnedByUser { get; set; }

        /// <summary>
        /// This references the ID of the person whom owns this bookmark (a server-side entity).
        /// </summary>
        public int OwningPartyId { get; set; }

        /// <summary>
        /// DNS domain of the owning party.
        /// </summary>
        public string OwningPartyName { get; set; }

        /// <summary>
        /// This is the ID of the Workgroup that the bookmark belongs to.
        /// </summary>
        public int OwningWorkgroupId { get; set; }

        public string Password { get; set; }

        public string PasswordLastChanged { get; set; }

        public string DomainMatchingRule { get; set; }

        /// <summary>
        /// The bitmask for the bookmark permissions.
        /// </summary>
        public int Permissions { get; set; }

        /// <summary>
        /// If null then it will not be used to master autosubmit bookmarks.
        /// * contains the script (JavaScript for WEB stuff) to execute on a session start.
        /// </summary>
        public virtual string Script { get; set; }

        /// <summary>
        /// If Script is not null then this defines which version of the script this is.
        /// </summary>
        public int? ScriptVersion { get; set; }

        /// <summary>
        /// Every account has a template associated with the role in it's setup. This is an optionally null
        /// object which defines the template information and instance information for the bookmark associated with
        /// the same role as the input role.
        /// </summary>
        public DataSetInstanceTemplateModel Template { get; set; }

        public string Title { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// Constructor for a bookmark model.
        /// </summary>
        public BookmarkModel()
        {
            this.Permissions = 2047;
        }
    }
}
