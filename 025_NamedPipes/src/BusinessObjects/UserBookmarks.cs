using System.Collections.Generic;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Desktop.Service.BusinessObjects
{
	/// <summary>
	/// A user's workgroups and bookmarks, by id.
	/// </summary>
	public class UserBookmarks
	{
		public UserBookmarks()
		{
			WorkgroupsById = new Dictionary<int, DesktopWorkgroup>();
			BookmarksById = new Dictionary<int, DesktopBookmark>();
		}

		public PersonModel User { get; set; }

		/// <summary>By WorkgroupPartyId</summary>
		public Dictionary<int, DesktopWorkgroup> WorkgroupsById { get; private set; }

		/// <summary>By DataSetInstanceId</summary>
		public Dictionary<int, DesktopBookmark> BookmarksById { get; private set; }

		public void AddWorkgroup(DesktopWorkgroup workgroup)
		{
			WorkgroupsById[workgroup.WorkgroupPartyId] = workgroup;
		}

		public void AddBookmark(DesktopBookmark bookmark)
		{
			BookmarksById[bookmark.DataSetInstanceId] = bookmark;
		}
	}
}
