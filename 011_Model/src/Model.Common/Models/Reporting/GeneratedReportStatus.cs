/*
 * String constants for report status. Compare them as exact lowercase text, and note that TimedOut
 * contains a space.
 */
namespace CalmeMex.Model.Common.Models.Reporting
{
    public static class GeneratedReportStatus
    {
        public const string Processing = "processing";

        public const string Queued = "queued";

        public const string Finished = "finished";

        public const string Error = "error";

        public const string TimedOut = "timed out";
    }
}
