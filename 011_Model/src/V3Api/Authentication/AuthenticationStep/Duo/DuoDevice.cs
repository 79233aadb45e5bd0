/*
 * Describes a Duo device offered to the user by identifier, name and options. The parameterless
 * constructor leaves Options null, while the two-argument constructor starts it as an empty list.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class DuoDevice
    {
        public DuoDevice()
        {
            
        }
        public DuoDevice(string identifier, string name)
        {
            Identifier = identifier;
            Name = name;
            Options = new List<DuoDeviceOption>();
        }

        public string Identifier { get; set; }
        public string Name { get; set; }
        public List<DuoDeviceOption> Options { get; set; }
    }
}
