/*
 * Stores a titled template body, a plain-text flag, and the service and contact message type ids
 * it belongs to.
 */
namespace CalmeMex.Model.Common.Models
{  
    public class ContactMessageTemplateModel
    {
        public int ContactMessageTemplateId { get; set; }
        public string Title { get; set; }
        public string TemplateContent { get; set; }
        public bool IsPlainText { get; set; }
        public int ServiceId { get; set; }
        public int ContactMessageTypeId { get; set; }
    }
}
