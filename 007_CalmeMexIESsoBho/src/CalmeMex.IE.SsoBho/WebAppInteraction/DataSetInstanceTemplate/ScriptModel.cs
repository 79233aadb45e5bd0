/*
 * Holds a script's URL and content, plus a completion flag.
 */
namespace CalmeMex.IE.SsoBho.WebAppInteraction.DataSetInstanceTemplate
{
    public class ScriptModel
    {
        public string Url { get; set; }
        public string Content { get; set; }
        public bool Completed { get; set; }
    }
}
