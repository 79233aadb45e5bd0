/*
 * Extends the base authentication step with three U2F strings: the challenge, the registered
 * devices and the device's response.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class UniversalSecondFactorAuthenticationSessionStepModel : BaseAuthenticationSessionStepModel
    {
        public string UniversalSecondFactorChallenge { get; set; }
        public string RegisteredDevices { get; set; }
        public string UniversalSecondFactorDeviceResponse { get; set; }
    }
}
