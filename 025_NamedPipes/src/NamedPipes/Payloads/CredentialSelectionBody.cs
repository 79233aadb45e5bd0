/*
 * Serializable pipe payloads for a bookmark selection prompt: a title, candidate IDs and display
 * texts, the chosen ID, and the target window's position, size and handle. The forced variant adds
 * options, a restriction, a message to the user, and encrypted username and password lists.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
	[Serializable]
	public class CredentialSelectionBody
	{
		public string AppTitle { get; set; }
		public List<int> BookmarkIds { get; set; }
		public List<string> DisplayItems { get; set; }
		public int SelectedBookmarkId { get; set; }
		public int TargetX { get; set; }
		public int TargetY { get; set; }
		public int TargetWidth { get; set; }
		public int TargetHeight { get; set; }
		public IntPtr HandleTargetWindow { get; set; }
	}

	[Serializable]
	public class ForcedCredentialSelectionBody : CredentialSelectionBody
	{
		public  CalmeMex.DomainSpecificLanguages.DesktopScript.InteractiveSelectBookmarkOptions  Options { get; set; }
		public string RestrictTo { get; set; }
		public string MessageToUser { get; set; }
		public List<string> EncryptedUsernames { get; set; }
		public List<string> EncryptedPasswords { get; set; }
	}
}
