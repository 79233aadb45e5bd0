using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalmeMex.Model.Common.DesktopClient;

namespace CalmeMex.Desktop.Service.BusinessObjects
{
	/// <summary>
	/// A user's bookmarks, templates, workgroups and group credentials as last fetched, kept on disk (JSON) for offline use.
	/// </summary>
	public class UserDataCache
	{
		public UserDataCache(bool readOnlyIfOffline)
		{
			ReadOnlyIfOffline = readOnlyIfOffline;
			AllBookmarks = new BindingList<DesktopBookmark>();
			AllGroups = new List<DesktopWorkgroup>();
			AllGroupCredentials = new BindingList<GroupCredential>();
			AllTemplates = new BindingList<DesktopApplicationTemplate>();
		}

		public BindingList<DesktopBookmark> AllBookmarks { get; set; }
		public List<DesktopWorkgroup> AllGroups { get; set; }
		public BindingList<GroupCredential> AllGroupCredentials { get; set; }
		public BindingList<DesktopApplicationTemplate> AllTemplates { get; set; }

		/// <summary>Set while the data is being saved to the web service</summary>
		public bool IsDisabled { get; set; }

		public bool IsValid { get; set; }
		public bool IsOfflineCache { get; set; }
		public DateTime LastUpdatedFromServer { get; set; }
		public string MessageToUser { get; set; }
		public string ErrorMessage { get; set; }

		/// <summary>Whether the data is to be read only when it comes from the offline cache</summary>
		public bool ReadOnlyIfOffline { get; set; }

		public bool IsReadOnly
		{
			get { return IsOfflineCache && ReadOnlyIfOffline; }
		}
	}
}
