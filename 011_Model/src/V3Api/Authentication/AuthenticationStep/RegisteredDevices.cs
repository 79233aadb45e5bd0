/*
 * Represents one registered U2F key by its key handle. The constructor sets version to "U2F_V2",
 * and there is no parameterless constructor.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep
{
    public class RegisteredDevice
    {
        public RegisteredDevice(string k)
        {
            version = "U2F_V2";
            keyHandle = k;
        }

        public string version { get; set; }
        public string keyHandle { get; set; }
    }
}
