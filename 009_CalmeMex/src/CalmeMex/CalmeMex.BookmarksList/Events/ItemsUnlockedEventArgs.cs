/*
 * Event data for unlocking items under an account app access policy, pairing the policy identifier
 * with a list of bookmark models.
 */
using System;
using System.Collections.Generic;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.BookmarksList.Events
{
    public class ItemsUnlockedEventArgs : EventArgs
    {
        public ItemsUnlockedEventArgs(int accountAppAccessPolicyId)
        {
            AccountAppAccessPolicyId = accountAppAccessPolicyId;
            // Created empty here, so UnlockedItems is never null; the private setter fixes the
            // list reference, but code holding the arguments can still add items to it.
            UnlockedItems = new List<IBookmarkModel>();
        }

        public int AccountAppAccessPolicyId { get; private set; }
        public List<IBookmarkModel> UnlockedItems { get; private set; }
    }
}
