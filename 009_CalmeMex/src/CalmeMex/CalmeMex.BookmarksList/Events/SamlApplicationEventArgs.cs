/*
 * Event data carrying a SAML account service provider identifier, set only by the constructor.
 */
using System;

namespace CalmeMex.BookmarksList.Events
{
    public class SamlApplicationEventArgs : EventArgs
    {
        public SamlApplicationEventArgs(int samlAccountServiceProviderId)
        {
            SamlAccountServiceProviderId = samlAccountServiceProviderId;
        }

        public int SamlAccountServiceProviderId { get; private set; }
    }
}
