/*
 * Plain serializable data holder with a list of nullable integer ids, a list of strings and one
 * selected integer id.
 */
using System;
using System.Collections.Generic;
using CalmeMex.DomainSpecificLanguages;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
    [Serializable]
    public class TemplateSelectionBody
    {
        /// <summary>
        /// Both lists stay null until assigned, since neither property has an initializer.
        /// </summary>
        public List<int?> TemplateIds { get; set; }
        public List<string> DisplayItems { get; set; }
        public int SelectedTemplateId { get; set; }
    }
}
