/*
 * Extends the base authentication step with the account's authentication questions, a flag that
 * allows account unlock, and the party's salt.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models.IdentityValidation;

namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class QAIDVAuthenticationSessionStepModel:BaseAuthenticationSessionStepModel
    {
        public List<AccountAuthenticationQuestionModel> AccountAuthenticationQuestions { get; set; }
        public bool AllowAccountUnlock { get; set; }
        public string PartySalt { get; set; }
    }
}
