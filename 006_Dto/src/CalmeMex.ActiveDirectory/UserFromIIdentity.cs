using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;

namespace CalmeMex.ActiveDirectory
{
    public class UserFromIIdentity
    {
        public bool Found { get; set; } // On returning a user from a principal, set this to true
        public DateTime TimeStamp { get; set; } // Time this information was retrieved
        public string FullName { get; set; }
        public string AuthenticationType { get; set; }
        public bool IsAuthenticated { get; set; }
        public string Domain { get; set; }
        public string SamAccountName { get; set; }
        public string UPN { get; set; } // userPrincipalName
        public string EMail { get; set; }
        public string Guid { get; set; } // objectGUID - the immutable Guid of a user as is returned by the server
        public bool AccountDisabled { get; }
        public int AccountDirectoryId { get; set; } = 0;
        public int CloudDirectoryId { get; set; } // the Entra directory sync's twin of AccountDirectoryId
        public string AccountDirectoryGuid { get; set; } = null;

        /// <summary>
        /// Initialize with no principal
        /// </summary>
        public UserFromIIdentity()
        {
            IsAuthenticated = false;
            AuthenticationType = "No Principal";
            AccountDisabled = false;
        }

        /// <summary>
        /// Set the information from the user identity
        /// </summary>
        /// <param name="identity"></param>
        public UserFromIIdentity(IIdentity identity)
        {
            AuthenticationType = identity.AuthenticationType ?? "No Principal";
            IsAuthenticated = identity.IsAuthenticated;
            Found = false;
            try
            {
                using(var dbUser= new AdUser(identity.Name))
                {
                    UPN = dbUser.UPN;
                    EMail = dbUser.Email;
                    TimeStamp = DateTime.UtcNow;
                    SamAccountName = dbUser.SamAccountName;
                    FullName = dbUser.UsersForenameSurname;
                    Guid = dbUser.AdObjectGuid;
                    var dm = identity.Name;
                    Domain = dm.Substring(0, dm.IndexOf('\\')); // The User DomainNetBIOSName
                    Found = true;
                    AccountDisabled = dbUser.AccountDisabled;
                }
                
            }
            catch { }
        }
    }
}
