/*
 * Login request for a directory user that adds identity, hash, salt and signature fields to the
 * base request parameters.
 */
using CalmeMex.Crypto;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdLoginParameters : RequestMessageBaseParameters
    {
        public string UserGuid { get; set; }                                    // The client calculates this locally
        public string CalmeMexUsername { get; set; }
        public string SamAccountName { get; set; }
        public string DomainBaseDN { get; set; }
        public string UserHash { get; set; }
        public string Salt { get; set; }
        public string Signature { get; set; }
        public AdDesktopLogonType LogonType { get; set; }

        /// <summary>
        /// Puts SamAccountName, UserGuid, IpAddress and LogonType on separate CRLF-separated lines;
        /// the hash, salt and signature are left out.
        /// </summary>
        public override string ToString()
        {
            return
                $"SamAccountName: {SamAccountName}\r\nUser GUID: {UserGuid}\r\nIP: {IpAddress}\r\nType: {LogonType}";
        }
    }
}
