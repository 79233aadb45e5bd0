using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo;

namespace CalmeMex.Android.Activities
{
    /// <summary>
    /// The base of the login step screens (absent from the repository): only what DuoDevicesAdapter calls. The Duo step's
    /// screen cannot exist here, so the device option chosen (push, text, call) is recorded with the device it is for.
    /// </summary>
    public abstract class AbstractAuthenticationStepActivity : Activity
    {
        public List<(DuoDeviceOption Option, string DeviceIdentifier)> EmployedDeviceOptions { get; } = new List<(DuoDeviceOption, string)>();

        public Task EmployDeviceOption(DuoDeviceOption option, string deviceIdentifier)
        {
            lock (EmployedDeviceOptions)
                EmployedDeviceOptions.Add((option, deviceIdentifier));
            return Task.CompletedTask;
        }
    }
}
