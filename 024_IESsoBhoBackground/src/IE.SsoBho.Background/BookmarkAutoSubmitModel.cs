/*
 * Carries a data set instance id together with an auto-submit flag.
 */
namespace CalmeMex.IE.SsoBho.Background {
	public class BookmarkAutoSubmitModel {
		public int DataSetInstanceId { get; set; }
		public bool AutoSubmit { get; set; }
	}
}
