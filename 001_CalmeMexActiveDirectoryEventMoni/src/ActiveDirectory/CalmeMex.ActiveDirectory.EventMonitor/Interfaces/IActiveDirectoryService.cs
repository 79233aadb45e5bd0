/*
 * Declares the contract for reading a directory and turning its entries into the model's users,
 * workgroups and organizational units. Queries take DomainConnectionSettings. Model objects are
 * built from search entries wrapped in SearchResultEntryFacade, and organizational units are
 * linked into a hierarchy. Filtered lists of users and workgroups are returned to the caller.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using SearchResult = System.DirectoryServices.SearchResult;

namespace CalmeMex.ActiveDirectory.EventMonitor.Interfaces
{
    public interface IActiveDirectoryService
    {
        /// <summary>
        /// Returns the structure and reports UPNs found more than once through the out list; the
        /// protocol defaults to LDAP.
        /// </summary>
        DirectoryStructure FetchDirectoryStructure(DomainConnectionSettings connectionSettings, out List<string> duplicateUPNs, string protocol = "LDAP");
        bool IsAccountEnabled(object accountControlValue);
        User BuildUserFromActiveDirectory(SearchResultEntryFacade searchResultEntry, List<ActiveDirectoryFilter> activeDirectoryFilters);
        Workgroup BuildWorkgroupFromActiveDirectory(SearchResultEntryFacade searchResultEntryFacade);
        void BuildOrganizationalUnitStructure(HashSet<OrganizationalUnit> organisationalUnits);
        OrganizationalUnit BuildOrganizationalUnit(SearchResult searchResult);
        OrganizationalUnit BuildOrganizationalUnit(SearchResultEntryFacade searchResult, HashSet<OrganizationalUnit> organizationalUnits);
        List<SearchResult> PerformActiveDirectoryQuery(string query, DomainConnectionSettings connectionSettings);
        void ValidateActiveDirectoryQuery(ActiveDirectoryFilter query, DomainConnectionSettings connectionSettings, int pageSize = 0);
        void ClearAllData();
        /// <summary>
        /// Users are narrowed using the workgroups passed in as in scope.
        /// </summary>
        List<User> GetFilteredUsers(DomainConnectionSettings connectionSettings, List<Workgroup> workgroupsInScope);
        List<Workgroup> GetFilteredWorkgroups(DomainConnectionSettings connectionSettings);

        bool DoesParentContainChild(string parentDn, string childDn);
    }
}
