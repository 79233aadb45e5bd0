/*
 * Carries an account's white-label settings: display texts, styling, logos, icons, dates, support
 * and mail addresses and active-directory agent details, for passing between layers; it has no
 * behaviour.
 */
using System.Collections.Generic;
using System.Web;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// AccountWhiteLabel Object
    /// </summary>
    public class AccountWhiteLabelModel
    {
        public string DisplayTitle { get; set; }


        /// <summary>
        /// The logo is kept here as a Base64 string, while LogoFile holds an uploaded file; the
        /// model does not convert between the two.
        /// </summary>
        public string LogoImageBase64 { get; set; }


        public string Css { get; set; }

        public string Domain { get; set; }
        
        public bool IsWhiteLabelled { get; set; }
        
        public string AccountName { get; set; }

        public string DomainName { get; set; }

        public string LogonMessage { get; set; }
        
        public string Description { get; set; }

        public string NoPassphraseErrorMessage { get; set; }
        
        public int WhiteLabelId { get; set; }

        public System.DateTime StartDate { get; set; }


        /// <summary>
        /// EndDate is nullable while StartDate is not, so a record may carry a start with no end.
        /// </summary>
        public System.DateTime? EndDate { get; set; }


        public List<AdAgentMetadataModel> ActiveDirectoryConnectorAgents { get; set; }

        public int AccountId { get; set; }
        /// <summary>
        /// HttpPostedFileBase comes from System.Web, which ties this model to the classic ASP.NET
        /// request pipeline.
        /// </summary>
        public HttpPostedFileBase LogoFile { get; set; }

        public int AccountServiceId { get; set; }
        public string LoginNav { get; set; }
        public string SupportEmail { get; set; }
        public string SmtpFrom { get; set; }
        public string HelpMenu { get; set; }
        public string ActiveFieldIcon { get; set; }
        public string InactiveFieldIcon { get; set; }
        public string StandardPluginLogo { get; set; }
        public string SmallPluginLogo { get; set; }
        public string AccountIdentifier { get; set; }
    }
}
