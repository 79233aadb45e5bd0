/*
 * Holds the fields of a directory-backed login request; IpAddress comes from the base
 * RequestMessageBaseParameters.
 */
namespace CalmeMex.Model.Common.Ldap
{
    using System;
    using CalmeMex.Model.Common.V2Api;

	public class AdLoginParameters :	RequestMessageBaseParameters
    {
		public String UserGuid { get; set; }
		public String CalmeMexUsername { get; set; }
		public String SamAccountName { get; set; }
		public String DomainBaseDN { get; set; }
		public String UserHash { get; set; }
		public String Salt { get; set; }
		public String Signature { get; set;  }
        public AdDesktopLogonType LogonType { get; set; }


        /// <summary>
        /// Builds a multi-line summary of account name, GUID, IP and logon type, leaving out hash,
        /// salt and signature.
        /// </summary>
        public override string ToString()
        {
            return string.Format("SamAccountName: {0}\r\nUser GUID: {1}\r\nIP: {2}\r\nType: {3}", SamAccountName, UserGuid, IpAddress, LogonType);
        }
    }
}
