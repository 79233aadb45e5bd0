/*
 * Plain data holder for one window control's class, index, text and support flag.
 */
namespace CalmeMex.Desktop.Service.Helpers
{
	public class WindowsControlMetadata
	{
		public string ControlClass { get; set; }
		public int Index { get; set; }
		public string Text { get; set; }
		public bool Supported { get; set; }
	}
}
