/*
 * Builds one audit record: who did what to which object, from which address and when, with
 * optional before and after values stored as JSON text. The timestamp is set in UTC at
 * construction. Narrative turns the record into a readable sentence.
 */
using System;
using Newtonsoft.Json;
using CalmeMex.Model.Common.Enumerations;

namespace CalmeMex.Model.Common.Models
{
    public class AuditActionModel
    {
        public AuditActionModel()
        {
            AuditTimestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// A null object leaves the matching property null rather than storing serialised text.
        /// Chaining to this() sets the timestamp first.
        /// </summary>
        public AuditActionModel(object OldValueObj, object NewValueObj)
            : this()
        {
            if (OldValueObj != null)
            {
                OldValue = JsonConvert.SerializeObject(OldValueObj);
            }

            if (NewValueObj != null)
            {
                NewValue = JsonConvert.SerializeObject(NewValueObj);
            }

        }
        public DateTime AuditTimestamp { get; set; }
        public int SystemUserId { get; set; }
        public string Username { get; set; }
        public AuditAction Action { get; set; }
        public string AuditedObjectText { get; set; }
        public string AuditedObjectTable { get; set; }
        public int? AuditedObjectId { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string IpAddress { get; set; }
        public int? DataSetInstanceRoleId { get; set; }
        public string BookmarkTitle { get; set; }

        /// <summary>
        /// BookmarkTitle appears only when DataSetInstanceRoleId has a value. {0:g} formats the UTC
        /// timestamp with the current culture's short date and time pattern.
        /// </summary>
        public string Narrative()
        {
            if (DataSetInstanceRoleId.HasValue)
            {
                return String.Format("On {0:g}, {1} {2} {3} {4} from {5}", AuditTimestamp, Username, Action, AuditedObjectText, this.BookmarkTitle, this.IpAddress);
            }
            else
            {
                return String.Format("On {0:g}, {1} {2} {3} from {4}", AuditTimestamp, Username, Action, AuditedObjectText, this.IpAddress);
            }
        }

    }
}
