/*
 * Tracks a requested report through its status, file details and stored JSON request body. It can
 * turn itself into an audit entry for the generation of a new report.
 */
using CalmeMex.Model.Common.Models.Auditing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models.Reporting
{
    public class GeneratedReportModel
    {
        public int Id { get; set; }
        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public int SystemUserId { get; set; }
        public int SystemUserAccountId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? FinishedOn { get; set; }
        public string ReportStatus { get; set; }
        public string FileName { get; set; }
        public int FileSize { get; set; }
        public long PredictedFileSize { get; set; }
        public int ReportType { get; set; }
        public string ReportRequestBody { get; set; }


        public Dictionary<string, object> ConvertRequestBody()
        {
            // Parses the stored JSON into a name-to-value map. Newtonsoft gives nested objects as
            // JObject or JArray and whole numbers as long, so callers convert the values
            // themselves.
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(ReportRequestBody);
        }

        public AuditEntryModel ConvertToAuditEntry(string ipAddress, string reportType)
        {
            // When is the report's creation time, while CreatedOn is the UTC time this entry is
            // built. The duration is zero and the outcome is always recorded as a success. PartyId
            // and the user ids are not copied.
            var auditEntry = new AuditEntryModel
            {
                AccountId = AccountId,
                AuditEntryTypeId = (int) Enumerations.AuditEntryTypeEnum.GenerateNewReport,
                CreatedOn = DateTime.UtcNow,
                Duration = TimeSpan.FromSeconds(0),
                IpAddress = ipAddress,
                OutcomeLabel = "Success",
                OutcomeSuccess = true,
                When = CreatedOn,
                TargetLabel = $"Generated new {reportType} report",
            };

            return auditEntry;
        }
    }
}
