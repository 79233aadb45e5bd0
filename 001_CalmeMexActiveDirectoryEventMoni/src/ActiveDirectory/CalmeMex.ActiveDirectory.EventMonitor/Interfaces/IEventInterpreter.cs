/*
 * Declares how one directory search entry is interpreted into an EventInterpretationResult. It
 * also declares the events an implementation can raise for user enable changes, workgroup
 * membership changes, user creation or update, and user or workgroup deletion. Further events
 * cover workgroup modification and organizational unit addition or deletion.
 */
using System.DirectoryServices;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs;
using CalmeMex.ActiveDirectory.EventMonitor.Model.Enums;

namespace CalmeMex.ActiveDirectory.EventMonitor.Interfaces
{
    public interface IEventInterpreter
    {
        EventInterpretationResult InterpretEvent(SearchResultEntryFacade searchResultEntryFacade);
        event System.EventHandler<UserEnabledStatusChangedEventArgs> UserEnabledStatusChangedEvent;
        event System.EventHandler<WorkgroupMembershipChangedEventArgs> WorkgroupMembershipChangedEvent;
        event System.EventHandler<UserAddedEventArgs> UserCreatedOrUpdatedEvent;
        event System.EventHandler<UserDeletedEventArgs> UserDeletedEvent;
        event System.EventHandler<WorkgroupEventArgs> WorkgroupModifiedEvent;
        event System.EventHandler<WorkgroupDeletedEventArgs> WorkgroupDeletedEvent;
        event System.EventHandler<OrganizationalUnitAddedEventArgs> OrganizationalUnitAddedEvent;
        event System.EventHandler<OrganizationalUnitDeletedEventArgs> OrganizationalUnitDeletedEvent;

    }
}
