/*
 * Holds the shared fields of a bookmark record as settable properties. Only the password strength
 * score is derived on read, and every instance starts with a fixed permissions value.
 */
using CalmeMex.Model.Common.V1Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Data
{
	public abstract class BookmarkModel : IBookmarkModel
	{
		public int? AccountTemplateGroupCredentialId { get; set; }

		public string BackgroundColour { get; set; }

		public virtual bool? CredentialsRequired { get; set; }

		public int DataSetId { get; set; }

		public int DataSetInstanceId { get; set; }

		public int? DataSetInstanceTemplateId { get; set; }

		public int DataSetInstanceRoleId { get; set; }

		public int? EnforcedAccountAppAccessPolicyId { get; set; }

		public string ExtraEncrypted1 { get; set; }

		public string ExtraEncrypted2 { get; set; }

		public bool IsSaml { get; set; }

		public bool IsDecrypted { get; set; }

		public int KeyStatusId { get; set; }

		public BookmarkLockMethod LockedBy { get; set; }

		public bool? MeetsPolicy { get; set; }

		public string Notes { get; set; }

		public bool OwnedByUser { get; set; }

		public int OwningPartyId { get; set; }

		public string OwningPartyName { get; set; }

		public int OwningWorkgroupId { get; set; }

		public string Password { get; set; }

		public string PasswordLastChanged { get; set; }

		/// <summary>
		/// This is recomputed on each read. SAML entries, and any lock other than Unlocked, score 0
		/// without looking at the password, so IsSaml true gives 0 whatever Password holds.
		/// Otherwise Zxcvbn.GetScore rates the current Password.
		/// </summary>
		public int PasswordStrength { get { return IsSaml || LockedBy != BookmarkLockMethod.Unlocked ? 0 : Zxcvbn.GetScore(this.Password); } }

		public int Permissions { get; set; }

		public virtual string Script { get; set; }

		public int? ScriptVersion { get; set; }

		public DataSetInstanceTemplateModel Template { get; set; }

		public string Title { get; set; }

		public string Username { get; set; }

		/// <summary>
		/// The constructor is protected, so only derived types can create an instance. Permissions
		/// starts at 2047, and callers may overwrite it afterwards.
		/// </summary>
		protected BookmarkModel()
		{
			Permissions = 2047;
		}
	}
}
