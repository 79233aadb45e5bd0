/*
 * Event data carrying the organizational unit that was added; the constructor stores it and the
 * property stays settable afterwards.
 */
using System;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class OrganizationalUnitAddedEventArgs : System.EventArgs
    {
        public OrganizationalUnitAddedEventArgs(OrganizationalUnit addedOrganizationalUnit)
        {
            AddedOrganizationalUnit = addedOrganizationalUnit;
        }

        public OrganizationalUnit AddedOrganizationalUnit { get; set; }
    }
}
