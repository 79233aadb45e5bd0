/*
 * Carries one directory user's UPN, names, GUID, base DN, email, enabled flag, group identifiers
 * and a modify-only flag for import.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ActiveDirectoryUserImportModel
    {
        public ActiveDirectoryUserImportModel()
        {
            // Starts empty rather than null, so Add works at once; a setter can still replace the
            // list or set it to null.
            UserGroupIdentifiers = new List<string>();
        }

        public string UPN { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string GUID { get; set; }
        public string BaseDn { get; set; }
        public string Email { get; set; }
        public bool IsEnabled { get; set; }
        public List<string> UserGroupIdentifiers { get; set; }
        public bool ModifyOnly { get; set; }
    }
}
