/*
 * Two request parameter types: one sets an account's login sharing flag for a party, and the other
 * identifies a data set instance role to reset within an account.
 */
using CalmeMex.Model.Common.ModelBaseClasses;

namespace CalmeMex.Model.Common.V2Api
{
    public class SetLoginSharingRequestParameters : RequestMessageBaseParameters
    {
        public int AccountId { get; set; }
        public bool SharingAllowed { get; set; }
        public int PartyId { get; set; }
    }

    public class ResetDataSetInstanceRoleParameters : RequestMessageBaseParameters
    {
        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public int SystemUserId { get; set; }
        public int DataSetInstanceRoleId { get; set; }
    }
}
