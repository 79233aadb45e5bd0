/*
 * Holds U2F data. BasicResponse carries an optional error code. UniversalSecondFactorDTO links a
 * user's secure authentication record and service to a stored registrations string, and its only
 * constructor sets Enabled to true.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep
{
    public class BasicResponse
    {
        public int? errorCode { get; set; }
    }

    public class UniversalSecondFactorDTO
    {
        public bool Enabled { get; set; }
        public int Id { get; set; }
        public string Registrations { get; set; }
        public int ServiceId { get; set; }
        public int UserSecureAuthenticationId { get; set; }


        public UniversalSecondFactorDTO(int id, string registrations, int serviceId, int userSecureAuthenticationId)
        {
            Enabled = true;
            Id = id;
            Registrations = registrations;
            ServiceId = serviceId;
            UserSecureAuthenticationId = userSecureAuthenticationId;
        }
    }
}
