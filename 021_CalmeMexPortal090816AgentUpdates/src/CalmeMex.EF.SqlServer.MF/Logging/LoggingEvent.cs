using System.ComponentModel.DataAnnotations;

namespace CalmeMex.EF.SqlServer.Logging
{
    public class LoggingEvent
    {
        [Key]
        public int LogId { get; set; }
        public System.DateTime LogDate { get; set; }

        [Required]
        [StringLength(50)]
        public string EventLevel { get; set; }

        [Required]
        [StringLength(500)]
        public string LoggerName { get; set; }

        [StringLength(50)]
        public string UserName { get; set; }

        [StringLength(1024)]
        public string Url { get; set; }

        [Required]
        [StringLength(100)]
        public string MachineName { get; set; }

        [StringLength(100)]
        public string SessionId { get; set; }

        public int? ThreadId { get; set; }

        [StringLength(1024)]
        public string Referrer { get; set; }

        [StringLength(500)]
        public string UserAgent { get; set; }

        [Required]
        public string LogMessage { get; set; }
        public string Exception { get; set; }
    }
}
