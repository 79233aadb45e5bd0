using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
#pragma warning disable 1591
    public class AccountAppAccessPolicyModel
    {
        public AccountAppAccessPolicyModel()
        {
            AccessPolicyElements = new List<AccessPolicyElementModel>();
        }
        public int AccountAppAccessPolicyId { get; set; }
        public int AccountId { get; set; }
        public int? DataSetInstanceRoleId { get; set; }
        public int? DataSetInstanceId { get; set; }
        public int? DataSetInstanceRoleToPartyId { get; set; }
        public int? SamlAppUserPartyId { get; set; }

        /// <summary>
        /// The DataSetInstanceTemplateId of the associated application
        /// If this is not ZERO, then we know that this is an Access Poilcy which performs unlocking
        /// on the application
        /// </summary>
        public int? DataSetInstanceTemplateId { get; set; }
        /// <summary>
        /// The SamlAccountServiceProviderId of the associated application
        /// If this is not ZERO, then we know that this is an Access Poilcy which performs unlocking
        /// on a SAML application
        /// </summary>
        public int? SamlAccountServiceProviderId { get; set; }
        /// <summary>
        /// The SamlAppUserId of the associated application
        /// If this is not ZERO, then we know that this is an Access Poilcy which performs unlocking
        /// on a SAML application
        /// </summary>
        public int? SamlAppUserId { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// whether to perform an OR (True) or an AND between the various AccessPolicyElementModel's
        /// </summary>
        public bool MatchAny { get; set; }

        public List<AccessPolicyElementModel> AccessPolicyElements { get; set; }


    }
#pragma warning restore 1591
}
