/*
 * Carries Duo enrolment data for a user's secure authentication record. DuoSecurityEnrolState
 * holds the activation barcode, the activation code and the Duo user id. It round-trips through
 * JSON: ToString serialises it and FromString rebuilds it, so the state can be stored as a single
 * string.
 */
using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class DuoSecurityDTO
    {
        public DuoSecurityEnrolState EnrolState { get; set; }

        public int UserSecureAuthenticationId { get; set; }

        public DuoSecurityDTO()
        {
            
        }

        /// <summary>
        /// Leaves EnrolState null; only the four-argument constructor creates one.
        /// </summary>
        public DuoSecurityDTO(int userSecureAuthenticationId)
        {
            UserSecureAuthenticationId = userSecureAuthenticationId;
        }

        public DuoSecurityDTO(string activationBarcode, string activationCode, string userId, int userSecureAuthenticationId)
        {
            EnrolState = new DuoSecurityEnrolState(activationBarcode, activationCode, userId);
            UserSecureAuthenticationId = userSecureAuthenticationId;
        }
    }

    public class DuoSecurityEnrolState
    {
        public string ActivationBarcode { get; set; }
        public string ActivationCode { get; set; }
        public string UserId { get; set; }

        public DuoSecurityEnrolState()
        {
            
        }

        public DuoSecurityEnrolState(string activationBarcode, string activationCode, string userId)
        {
            ActivationBarcode = activationBarcode;
            ActivationCode = activationCode;
            UserId = userId;
        }

        public static DuoSecurityEnrolState FromString(string serialised)
        {
            // Malformed JSON and a null input both throw inside DeserializeObject, and the catch
            // turns them into null. The JSON text "null" also yields null, so callers must check
            // the result.
            try
            {
                return JsonConvert.DeserializeObject<DuoSecurityEnrolState>(serialised);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Serialises the three public properties with default Json.NET settings, which is the form
        /// FromString reads back.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
