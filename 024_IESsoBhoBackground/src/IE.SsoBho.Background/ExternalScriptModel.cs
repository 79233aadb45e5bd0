/*
 * Holds one named text payload, such as a script, stylesheet or image data URL.
 */
namespace CalmeMex.IE.SsoBho.Background
{
	public class ExternalScriptModel
	{
		public string Name { get; set; }
		public string Content { get; set; }
	}
}
