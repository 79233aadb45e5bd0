/*
 * Row for a list of generated reports, with the creator and report type as display text, the type
 * again as a number, and the covered date range.
 */
using System;

namespace CalmeMex.Model.Common.Models.Reporting
{
    public class GeneratedReportTableModel
    {
        public int Id { get; set; }
        public string CreatedBy { get; set; }
        public string ReportType { get; set; }
        public DateTime CreatedOn { get; set; }
        public int FileSize { get; set; }
        public string FileName { get; set; }
        public DateTime DateRangeFrom { get; set; }
        public DateTime DateRangeTo { get; set; }
        public string ReportStatus { get; set; }
        public int ReportTypeInt { get; set; }
    }
}
