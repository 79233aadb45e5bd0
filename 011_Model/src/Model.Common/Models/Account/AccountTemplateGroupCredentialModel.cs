/*
 * Names and describes one template group credential and records its account id.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class AccountTemplateGroupCredentialModel
    {
        public Int32 AccountTemplateGroupCredentialId { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public Int32 AccountId { get; set; }
    }
}
