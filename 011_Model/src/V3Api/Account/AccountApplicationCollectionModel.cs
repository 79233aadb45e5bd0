/*
 * Groups three application lists in one model: SAML account service providers and two lists of
 * data-set-instance templates, one for web and one for desktop.
 */
namespace CalmeMex.Model.Common.V3Api.Account
{
    #region Using Directives

    using System.Collections.Generic;
    using Common.Models.SAML;
    using V2Api.DataSetInstanceTemplate;

    #endregion

    public class AccountApplicationCollectionModel
    {
        #region Properties

        public List<SamlAccountServiceProviderModel> SamlAccountServiceProviders { get; set; }

        public List<DataSetInstanceTemplateModel> WebDataSetInstanceTemplates { get; set; }

        public List<DataSetInstanceTemplateModel> DesktopDataSetInstanceTemplates { get; set; }

        #endregion
    }
}
