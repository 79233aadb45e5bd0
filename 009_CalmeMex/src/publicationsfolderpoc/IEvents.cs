/*
 * Declares, on one interface, the events a subscriber can attach to: data set instances, their
 * roles and templates, SAML applications, an account access policy and a per-minute signal.
 */
using CalmeMex.Model.Common;
using System;

namespace CalmeMex.BookmarksList.Events
{
    /// <summary>
    /// This interface is published by CalmeMex.BookmarksList.dll so that consumers may subscribe to events raised by
    /// CalmeMex.BookmarksList.dll through the interface.
    /// </summary>
    public interface IUpdateEvents
    {
        event EventHandler<AccountAppAccessPolicyEventArgs> AccountAppAccessPolicyUnlocked;
        /// <summary>
        /// Uses the non-generic EventHandler, as OnTheMinute does, so handlers get no typed
        /// payload.
        /// </summary>
        event EventHandler AttemptDataSetInstanceRoleInitialisation;
        event EventHandler<DataSetInstanceEventArgs> DataSetInstanceUpdatedOrRoleAdded;
        /// <summary>
        /// Same name stem as the event above, but its payload is NotifyObjectEventArgs, not
        /// DataSetInstanceEventArgs; ObjSamlApplicationAdded relates to SamlApplicationAdded the
        /// same way.
        /// </summary>
        event EventHandler<NotifyObjectEventArgs> ObjDataSetInstanceUpdatedOrRoleAdded;
        event EventHandler<DataSetInstanceEventArgs> DataSetInstanceDeleted;
        event EventHandler<DataSetInstanceEventArgs> DataSetInstanceRoleAwaitingRsaDecryption;
        /// <summary>
        /// Role updates carry DataSetInstanceSharedEventArgs, unlike role removal.
        /// </summary>
        event EventHandler<DataSetInstanceSharedEventArgs> DataSetInstanceRoleUpdated;
        event EventHandler<DataSetInstanceRoleEventArgs> DataSetInstanceRoleRemoved;
        event EventHandler<DataSetInstanceTemplateEventArgs> DataSetInstanceTemplateAdded;
        event EventHandler<DataSetInstanceTemplateEventArgs> DataSetInstanceTemplateDeleted;
        event EventHandler<SamlApplicationEventArgs> SamlApplicationAdded;
        event EventHandler<NotifyObjectEventArgs> ObjSamlApplicationAdded;
        event EventHandler<SamlApplicationEventArgs> SamlApplicationRemoved;
        event EventHandler OnTheMinute;
    }
}
