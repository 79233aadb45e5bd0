/*
 * Carries the workgroup id and, for bookmark membership changes, the bookmark id. With the
 * one-argument constructor, BookmarkId stays zero.
 */
namespace CalmeMex.Data {
	public class WorkgroupEventArgs {
		public WorkgroupEventArgs(int workgroupId) {
			WorkgroupId = workgroupId;
		}
		public WorkgroupEventArgs(int workgroupId, int bookmarkId) {
			WorkgroupId = workgroupId;
			BookmarkId = bookmarkId;
		}

		public int WorkgroupId { get; private set; }
		public int BookmarkId { get; private set; }
	}
}
