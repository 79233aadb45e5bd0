/*
 * Gathers display and usage figures for one app: title, domain and template links, SAML
 * configuration, background colour, login and account counts, and last access time.
 */
using System;
using System.Collections.Generic;
using CalmeMex.Model.Common.Models.SAML;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Model.Common.Models
{
	public class AppModel
	{
		public string Title { get; set; }
		public int? DomainId { get; set; }
		public int? DataSetInstanceTemplateId { get; set; }
		public string Template { get; set; }
		public DomainAccountListingRuleModel DomainAccountListingRule { get; set; }
		public SamlAccountServiceProviderModel SAMLConfiguration { get; set; }
		public string BackgroundColor { get; set; }
		public int TotalLogins { get; set; }
		public int UniqueLogins { get; set; }
        public int UnusedAccounts
        {
            get
            {
                // Computed on each read, never stored: with TotalAccounts 10 and
                // UniqueAccountLogins 7 it returns 3; with 5 and 7 the difference is -2 and is
                // clamped to 0.
                var value = this.TotalAccounts - this.UniqueAccountLogins;
                return value <= 0 ? 0 : value;
            }
        }
		public DataSetInstanceTemplateModel DataSetInstanceTemplate { get; set; }
        public List<DataSetInstanceTemplateModel> DataSetInstanceTemplates { get; set; }
        public int TotalAccounts { get; set; }
        public int UniqueAccountLogins { get; set; }
		public DateTime? LastAccessed { get; set; }
   }
}
