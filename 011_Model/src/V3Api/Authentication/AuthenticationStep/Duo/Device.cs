using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class Device
    {
        // If present, this will contain the different options of this device.
        // Currently, only 'auto' is available if present.
        // If you receive an unknown capability, ignore it but allow the rest of the flow to continue as normal.
        [JsonProperty("capabilities")]
        public Capability[] Capabilities { get; set; }

        // The type of device that is available to use. This can be ‘phone’, ‘token’, or ‘u2f_token’
        [JsonProperty("type")]
        public DeviceType DeviceType { get; set; }

        // This is a User Friendly name of the device that can be displayed to the user. This will vary based on the phone number and the name of the phone.
        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        // An identifier that can be used in /auth to specify the device for authenticating
        [JsonProperty("device")]
        public string Identifier { get; set; }

        // The device’s type.
        [JsonProperty("name")]
        public string Name { get; set; }

        // The phone number for this device.
        public string Number { get; set; }

        // If an SMS was pushed to this device recently, this will show the last 4 digits of the password to anticipate instead of displaying the Send SMS option.
        // This will be absent if an SMS has not been sent yet or the SMS password has already been used.
        [JsonProperty("sms_nextcode")]
        public string SmsNextCode { get; set; }
    }
}
