/*
 * Holds a list of directory domain models and one new domain model with default settings. The
 * constructor creates both, and private setters keep them in place.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ActiveDirectoryDomainsModel
    {
        public ActiveDirectoryDomainsModel()
        {
            Domains = new List<ActiveDirectoryDomainModel>();
            NewDomain = new ActiveDirectoryDomainModel();
        }

        public List<ActiveDirectoryDomainModel> Domains { get; private set; }
        public ActiveDirectoryDomainModel NewDomain { get; private set; }
    }
}
