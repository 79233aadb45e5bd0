/*
 * Pairs an OpenID Connect provider id with a CRUDAction value, on top of the inherited
 * UserMessagingHubParameters members.
 */
using System;
using CalmeMex.Model.Common.Enumerations;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyOidcApplicationChangeParameters : UserMessagingHubParameters
    {
        public int OpenIdConnectProviderId { get; set; }
        public CRUDAction Action { get; set; }
    }
}
