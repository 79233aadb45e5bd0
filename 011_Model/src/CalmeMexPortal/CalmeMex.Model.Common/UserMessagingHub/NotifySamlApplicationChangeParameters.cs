/*
 * Adds the changed SAML application's id and its SLO button setting to the hub parameters.
 */
namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifySamlApplicationChangeParameters : UserMessagingHubParameters
    {
        public int SamlAccountServiceProviderId { get; set; }
        public bool EnableSLOButton { get; set; }
    }
}
