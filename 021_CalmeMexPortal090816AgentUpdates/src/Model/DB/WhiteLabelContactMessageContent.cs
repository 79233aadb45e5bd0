/*
 * Titled template content for one AccountService and one ContactMessageTemplate. It gives a
 * per-service version of that template's text.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class WhiteLabelContactMessageContent
    {
        public int WhiteLabelContactMessageContentId { get; set; }
        public string TemplateContent { get; set; }
        public int AccountServiceId { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public int ContactMessageTemplateId { get; set; }
        public string Title { get; set; }

        public virtual AccountService AccountService { get; set; }
        public virtual ContactMessageTemplate ContactMessageTemplate { get; set; }
    }
}
