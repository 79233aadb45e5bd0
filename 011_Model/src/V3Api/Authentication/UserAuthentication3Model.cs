/*
 * Describes the state of a user's authentication session: its ids and status, the next step to
 * perform, and redirect targets. It also carries a list of candidate accounts, each with a user
 * id, account name and username, and the second-factor steps on offer.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class UserAuthentication3Model
    {
        /// <summary>
        /// Typed as the base step model, so it can hold any derived step, such as the Duo, U2F, AD
        /// password or question steps.
        /// </summary>
        public BaseAuthenticationSessionStepModel NextAuthenticationStep { get; set; }
        public int UserAuthenticationSessionId { get; set; }
        public int? SystemUserId { get; set; }
        public int AccountId { get; set; }
        public int AuthenticationSessionStatusId { get; set; }
        public int ServiceId { get; set; }
        public UserSessionModel UserSession { get; set; }
        public string ValidationCode { get; set; }
        public string RedirectUrl { get; set; }
        public string SystemUserIdentifier { get; set; }
        public string Username { get; set; }
        public bool AuthenticationStepSuccessful { get; set; }
        public int? AccountAppAccessPolicyId { get; set; }
        public List<UserAuthenticationCandidate> UserAuthenticationCandidates { get; set; }
        public bool RedirectToOldBusinessSite { get; set; }
        public bool RedirectToOldConsumerSite { get; set; }
        public bool SecondFactorChoiceAvailable { get; set; }
        /// <summary>
        /// Also uses the base step type, so one list can mix different second-factor step kinds; it
        /// is paired with SecondFactorChoiceAvailable.
        /// </summary>
        public List<BaseAuthenticationSessionStepModel> SecondFactorAuthenticationChoices { get; set; }
    }

    public class UserAuthenticationCandidate
    {
        public int SystemUserId { get; set; }
        public string AccountName { get; set; }
        public string Username { get; set; }
    }
}
