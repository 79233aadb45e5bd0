/*
 * Formats dates as year-first, 24-hour text for spreadsheet export. A null nullable date becomes
 * an empty string, and any other value goes through the same format.
 */
using System;

namespace CalmeMex.Model.Common.Extensions
{
    public static class ReportingDateTimeExtensions
    {
        public const string ExcelDateFormat = "yyyy-MM-dd HH:mm:ss";

        public static string FormatDateTimeToExcel(this DateTime date)
        {
            return date.ToString(ExcelDateFormat);
        }

        public static string FormatDateTimeToExcel(this DateTime? date)
        {
            if(!date.HasValue)
            {
                return "";
            }
            return FormatDateTimeToExcel(date.Value);
        }
    }
}
