/*
 * Extends the base authentication step with Duo state. This includes the devices to choose from,
 * the chosen device and option, the activation barcode and code, a passcode, and two separate Duo
 * user id fields.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep
{
    public class DuoSecurityAuthenticationSessionStepModel : BaseAuthenticationSessionStepModel
    {
        public List<DuoDevice> DuoDevices { get; set; }
        public DuoDeviceOption DuoChosenDeviceOption { get; set; }
        public string DuoChosenDeviceIdentifier { get; set; }
        public string DuoActivationBarcode { get; set; }
        public string DuoActivationCode { get; set; }
        public string DuoSecurityPasscode { get; set; }
        public string DuoUserId { get; set; }

        public string DuoUserIdentifier { get; set; }
    }
}
