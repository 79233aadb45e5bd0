// Namespaces that 001's files import and whose types they do not use: ActiveDirectoryService.cs names
// CalmeMex.ActiveDirectory.EventMonitor.Helpers, ActiveDirectoryFilterMap.cs and OrganizationalUnitMap.cs name CalmeMex.Model.Common.Enums.
namespace CalmeMex.ActiveDirectory.EventMonitor.Helpers
{
}

namespace CalmeMex.Model.Common.Enums
{
}
