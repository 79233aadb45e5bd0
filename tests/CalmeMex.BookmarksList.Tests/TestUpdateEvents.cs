using System;
using CalmeMex.BookmarksList.Events;

namespace CalmeMex.BookmarksList.Tests
{
    /// <summary>
    /// Raises the live updates that HubProxyUpdateEvents raises from the UserMessagingHub
    /// </summary>
    public class TestUpdateEvents : IUpdateEvents
    {
        public event EventHandler<AccountAppAccessPolicyEventArgs> AccountAppAccessPolicyUnlocked;
        public event EventHandler AttemptDataSetInstanceRoleInitialisation;
        public event EventHandler<DataSetInstanceEventArgs> DataSetInstanceUpdatedOrRoleAdded;
        public event EventHandler<NotifyObjectEventArgs> ObjDataSetInstanceUpdatedOrRoleAdded;
        public event EventHandler<DataSetInstanceEventArgs> DataSetInstanceDeleted;
        public event EventHandler<DataSetInstanceEventArgs> DataSetInstanceRoleAwaitingRsaDecryption;
        public event EventHandler<DataSetInstanceSharedEventArgs> DataSetInstanceRoleUpdated;
        public event EventHandler<DataSetInstanceRoleEventArgs> DataSetInstanceRoleRemoved;
        public event EventHandler<DataSetInstanceTemplateEventArgs> DataSetInstanceTemplateAdded;
        public event EventHandler<DataSetInstanceTemplateEventArgs> DataSetInstanceTemplateDeleted;
        public event EventHandler<SamlApplicationEventArgs> SamlApplicationAdded;
        public event EventHandler<NotifyObjectEventArgs> ObjSamlApplicationAdded;
        public event EventHandler<SamlApplicationEventArgs> SamlApplicationRemoved;
        public event EventHandler OnTheMinute;

        public void UpdatedOrRoleAdded(int dataSetInstanceId, int? encryptingPartyId)
        {
            DataSetInstanceUpdatedOrRoleAdded?.Invoke(this, new DataSetInstanceEventArgs(dataSetInstanceId, encryptingPartyId));
        }

        public void Deleted(int dataSetInstanceId)
        {
            DataSetInstanceDeleted?.Invoke(this, new DataSetInstanceEventArgs(dataSetInstanceId, 0));
        }

        public void RoleRemoved(int dataSetInstanceRoleId)
        {
            DataSetInstanceRoleRemoved?.Invoke(this, new DataSetInstanceRoleEventArgs(dataSetInstanceRoleId));
        }

        public void PolicyUnlocked(int accountAppAccessPolicyId)
        {
            AccountAppAccessPolicyUnlocked?.Invoke(this, new AccountAppAccessPolicyEventArgs(accountAppAccessPolicyId));
        }
    }
}
