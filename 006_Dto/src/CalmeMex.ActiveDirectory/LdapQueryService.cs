/*
 * Carries two settable boolean flags, FastBind and IsAdam, with no behaviour of its own.
 */
using CalmeMex.ActiveDirectory.Dto;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using CalmeMex.Logging;
using CalmeMex.Crypto;
using CalmeMex.Model.Common;

namespace CalmeMex.ActiveDirectory
{
    internal class Capabilities
    {
        public bool FastBind { get; set; }
        public bool IsAdam { get; set; }
    }

}
