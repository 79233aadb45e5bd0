/*
 * Carries identifiers for bookmark, unlock, permission, SAML service provider, template and
 * workgroup events, mostly as EventArgs subclasses. Each class takes its values through a
 * constructor and exposes them through properties with private setters, so handlers can read them
 * but not reassign them. The classes share no state and need no call order. Overloaded
 * constructors let a raiser supply only the identifiers it has.
 */
using System;
using System.Collections.Generic;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.Data.Events
{
    public class BookmarkEventArgs : EventArgs
    {
        public int BookmarkId { get; private set; }

        public int DataSetInstanceRoleId { get; private set; }

        public int OwningPartyId { get; private set; }

        /// <summary>
        /// Only the bookmark id is set here. DataSetInstanceRoleId and OwningPartyId stay at the
        /// int default of 0, so a handler cannot tell an id that was not given from an id of 0.
        /// </summary>
        public BookmarkEventArgs(int bookmarkId)
        {
            BookmarkId = bookmarkId;
        }

        public BookmarkEventArgs(int bookmarkId, int owningPartyId)
        {
            BookmarkId = bookmarkId;
            OwningPartyId = owningPartyId;
        }

        public BookmarkEventArgs(int bookmarkId, int dataSetInstanceRoleId, int owningPartyId)
        {
            BookmarkId = bookmarkId;
            DataSetInstanceRoleId = dataSetInstanceRoleId;
            OwningPartyId = owningPartyId;
        }
    }

    public class ItemsUnlockedEventArgs : EventArgs
    {
        public int AccountAppAccessPolicyId { get; private set; }

        public List<IBookmarkModel> UnlockedItems { get; private set; }

        public ItemsUnlockedEventArgs(int accountAppAccessPolicyId)
        {
            AccountAppAccessPolicyId = accountAppAccessPolicyId;
            // The list starts empty rather than null. The property cannot be reassigned, but items
            // can still be added through the list it returns.
            UnlockedItems = new List<IBookmarkModel>();
        }
    }
    
    public class UnlockEventArgs : EventArgs
    {
        public int AccountAppAccessPolicyId { get; private set; }

        public UnlockEventArgs(int accountAppAccessPolicyId)
        {
            AccountAppAccessPolicyId = accountAppAccessPolicyId;
        }
    }


    public class PermissionsEventArgs : EventArgs
    {
        public int DataSetInstanceId { get; private set; }
        public int Permissions { get; private set; }
        public int RoleId { get; private set; }

        /// <summary>
        /// Arguments come in the order role, data set instance, permissions, which differs from the
        /// order the properties are declared in, so callers must follow this signature.
        /// </summary>
        public PermissionsEventArgs(int roleId, int dataSetInstanceId, int permissions)
        {
            RoleId = roleId;
            DataSetInstanceId = dataSetInstanceId;
            Permissions = permissions;
        }
    }

    public class SamlAppEventArgs : EventArgs
    {
        public int ServiceProviderId { get; private set; }

        public SamlAppEventArgs(int serviceProviderId)
        {
            ServiceProviderId = serviceProviderId;
        }
    }

    public class TemplateEventArgs : EventArgs
    {
        public int TemplateId { get; private set; }

        public TemplateEventArgs(int templateId)
        {
            TemplateId = templateId;
        }
    }

    public class WorkgroupEventArgs
    {
        public int WorkgroupId { get; private set; }

        public int BookmarkId { get; private set; }

        /// <summary>
        /// Only WorkgroupId is set here; BookmarkId stays at 0.
        /// </summary>
        public WorkgroupEventArgs(int workgroupId)
        {
            WorkgroupId = workgroupId;
        }

        public WorkgroupEventArgs(int workgroupId, int bookmarkId)
        {
            this.WorkgroupId = workgroupId;
            this.BookmarkId = bookmarkId;
        }
    }
}
