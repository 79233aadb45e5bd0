/*
 * Extends the shared web bookmark model with per-execution state: login and password-change
 * values, script step progress, target tab, form type and identifier, and a password policy. Two
 * read-only flags compare the inherited LockedBy against specific lock methods, and a third reads
 * the inherited permission bits.
 */
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.IE.SsoBho.Background
{
	public class BookmarkDataModel : WebBookmarkModel {
		public bool LoggedIn { get; set; }

		public bool ChangingPassword { get; set; }
		public string OldPassword { get; set; }
		public string NewPassword { get; set; }
		
		public string TargetTabId { get; set; }
		public int CurrentStep { get; set; }
		public bool ScriptCompleted { get; set; }
		public bool ShowControls { get; set; }
		public string Action { get; set; }

		public PasswordPolicyModel PasswordPolicy { get; set; }

		public bool RequireUserValidation { get; set; }
		public bool AutomatedPasswordChange { get; set; }

		public bool SkipCredentialsValidCheck { get; set; }

		/// <summary>
		/// True only when LockedBy equals AccountAppAccessPolicy; any other lock method gives
		/// false.
		/// </summary>
		public bool LockedByAccountAppAccessPolicy => LockedBy == BookmarkLockMethod.AccountAppAccessPolicy;

		public bool LockedByTemporalAvailabilities => LockedBy == BookmarkLockMethod.TemporalAvailabilities;

		public string FormType { get; set; }

		public string FormSubType { get; set; }

		public bool SaveWithoutPrompt { get; set; }

		public bool LoginSuccessful { get; set; }

		public string FormIdentifier { get; set; }

		public bool ExecuteOnMultiStepLoginPasswordPartForm { get; set; }

		// Browser addon executions OriginTabUrl
		public string OriginTabUrl { get; set; }

		/// <summary>
		/// Casts the inherited Permissions value to the flags enum and tests only the Execute bit,
		/// so any set of permissions that includes Execute gives true.
		/// </summary>
		public bool CanModifyEncryptedFields =>
			((DataSetInstanceRolePermissions)Permissions).HasFlag(DataSetInstanceRolePermissions.Execute);

		public BookmarkDataModel() {
			// Starts true so a model that never sets it still asks for validation; every other
			// bool defaults to false.
			RequireUserValidation = true;
		}
	}
}
