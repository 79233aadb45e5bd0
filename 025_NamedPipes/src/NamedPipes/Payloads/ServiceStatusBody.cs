/*
 * Serializable status snapshot: bookmark readiness and count, whether a user is logged in, and
 * that user's name.
 */
using System;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
	[Serializable]
	public class ServiceStatusBody
	{
		public bool BookmarksReady { get; set; }
		public int NumberOfBookmarks { get; set; }
		public bool UserLoggedIn { get; set; }
		public string LoggedInUsername { get; set; }
	}
}
