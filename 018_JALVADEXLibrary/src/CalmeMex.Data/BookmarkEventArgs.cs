/*
 * Carries the integer ids attached to a bookmark notification. Each constructor sets only the ids
 * it takes, so any id it does not take stays at the int default of zero.
 */
using System;

namespace CalmeMex.Data {
	public class BookmarkEventArgs : EventArgs {
		public BookmarkEventArgs(int bookmarkId) {
			BookmarkId = bookmarkId;
		}
		public BookmarkEventArgs(int bookmarkId, int owningPartyId) {
			BookmarkId = bookmarkId;
			OwningPartyId = owningPartyId;
		}
		public BookmarkEventArgs(int bookmarkId, int dataSetInstanceRoleId, int owningPartyId) {
			BookmarkId = bookmarkId;
			DataSetInstanceRoleId = dataSetInstanceRoleId;
			OwningPartyId = owningPartyId;
		}

		public int BookmarkId { get; private set; }
		public int DataSetInstanceRoleId { get; private set; }
		public int OwningPartyId { get; private set; }
	}
}
