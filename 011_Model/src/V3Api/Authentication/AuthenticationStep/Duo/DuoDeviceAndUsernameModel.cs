/*
 * Pairs a device identifier with a username, with no behavior of its own.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class DuoDeviceAndUsernameModel
    {
        public string DeviceIdentifier { get; set; }
        public string Username { get; set; }
    }
}
