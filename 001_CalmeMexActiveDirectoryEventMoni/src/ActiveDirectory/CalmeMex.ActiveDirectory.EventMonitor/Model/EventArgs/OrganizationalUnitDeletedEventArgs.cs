/*
 * Event data carrying the organizational unit that was deleted; the constructor stores it and the
 * property stays settable afterwards.
 */
using System;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class OrganizationalUnitDeletedEventArgs : System.EventArgs
    {
        public OrganizationalUnitDeletedEventArgs(OrganizationalUnit deletedOrganizationalUnit)
        {
            DeletedOrganizationalUnit = deletedOrganizationalUnit;
        }

        public OrganizationalUnit DeletedOrganizationalUnit { get; set; }
    }
}
