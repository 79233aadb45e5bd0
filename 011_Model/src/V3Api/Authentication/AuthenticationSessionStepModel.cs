/*
 * Defines the shared shape of an authentication session step and lets Newtonsoft.Json deserialize
 * it polymorphically. A nested converter reads UserAuthenticationTypeId from the incoming JSON
 * object and picks the concrete subclass. Any value not listed falls back to
 * UserAuthenticationSessionStepModel.
 */
using System;
using System.Collections.Generic;
using CalmeMex.Model.Common.Models.IdentityValidation;
using CalmeMex.Model.Common.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep;

namespace CalmeMex.Model.Common.V3Api.Authentication
{
    [JsonConverter(typeof(CustomBaseUserAuthenticationSessionStepConverter))]
    public abstract class BaseAuthenticationSessionStepModel
    {
        /// <summary>
        /// Nested and private, so it is reachable only through the JsonConverter attribute on the
        /// base class.
        /// </summary>
        private class CustomBaseUserAuthenticationSessionStepConverter : JsonCreationConverter<BaseAuthenticationSessionStepModel>
        {
            /// <summary>
            /// Returns an empty instance of the chosen subclass; only UserAuthenticationTypeId is
            /// read here, so no other property affects the choice.
            /// </summary>
            protected override BaseAuthenticationSessionStepModel Create(Type objectType, JObject jObject)
            {
                var userAuthenticationTypeId = jObject["UserAuthenticationTypeId"];
                // For example, a step whose UserAuthenticationTypeId is 110 becomes a
                // DuoSecurityAuthenticationSessionStepModel, and 108 becomes a
                // QAIDVAuthenticationSessionStepModel.
                switch ((int)userAuthenticationTypeId)
                {
                    case 100:
                        return new PassphraseAuthenticationSessionStepModel();

                    case 101:
                        return new GoogleAuthenticatorAuthenticationSessionStepModel();

                    case 109:
                        return new UniversalSecondFactorAuthenticationSessionStepModel();

                    case 110:
                        return new DuoSecurityAuthenticationSessionStepModel();

                    case 106:
                        {
							return new ADPasswordAuthenticationSessionStepModel();
                        }

                    case 108:
                        return new QAIDVAuthenticationSessionStepModel();

                    // Any other id, such as 102, yields the general
                    // UserAuthenticationSessionStepModel rather than an error.
                    default:
                        return new UserAuthenticationSessionStepModel();
                }
            }
        }

        /// <summary>
        /// A public field rather than a property, defaulting to false; Newtonsoft.Json still
        /// serializes public fields by default.
        /// </summary>
        public bool IsADPasswordResetSession = false;
        public bool IsLastAuthenticationStep { get; set; }
        public int UserAuthenticationSessionId { get; set; }
        public string ValidationCode { get; set; }
        public int UserSecureAuthenticationId { get; set; }
        public int UserAuthenticationTypeId { get; set; }
        public bool UnlockAccountOnly { get; set; }
        public bool UseGracePeriod { get; set; }
        public bool GracePeriodAvailable { get; set; }
        public string SecondFactorPreRegistrationCode { get; set; }
        public bool SecondFactorPreRegistrationCodeRequired { get; set; }
        public string CalmeMexDomain { get; set; }
        public string AuthenticationSessionStepMetadata { get; set; }
        public int AuthenticationSessionStepId { get; set; }
        public string UserCookieIdentifier { get; set; }
        public string IpAddress { get; set; }

        public int? AccessPolicyElementId { get; set; }
        public bool AllowRememberingDevice { get; set; }
        public bool SecondFactorChoiceAvailable { get; set; }
        /// <summary>
        /// Elements are typed as the abstract base, so each choice in JSON is resolved to its
        /// subclass by the same converter from its own UserAuthenticationTypeId.
        /// </summary>
        public List<BaseAuthenticationSessionStepModel> SecondFactorAuthenticationChoices { get; set; }
        public bool? IsSecondFactor { get; set; }
    }
}
