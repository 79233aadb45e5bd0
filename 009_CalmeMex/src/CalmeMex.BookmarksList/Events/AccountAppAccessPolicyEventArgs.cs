/*
 * Carries one account app access policy identifier as event data; only the constructor can set it,
 * since the setter is private.
 */
using System;

namespace CalmeMex.BookmarksList.Events
{
    public class AccountAppAccessPolicyEventArgs : EventArgs
    {
        public AccountAppAccessPolicyEventArgs(int accountAppAccessPolicyId)
        {
            AccountAppAccessPolicyId = accountAppAccessPolicyId;
        }

        public int AccountAppAccessPolicyId { get; private set; }
    }
}
