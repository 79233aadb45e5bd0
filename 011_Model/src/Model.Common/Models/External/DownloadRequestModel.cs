/*
 * Names a file to download by its id and file name.
 */
namespace CalmeMex.Model.Common.Models
{
	public class DownloadRequestModel
	{
		public string FileId { get; set; }
		public string FileName { get; set; }
	}
}
