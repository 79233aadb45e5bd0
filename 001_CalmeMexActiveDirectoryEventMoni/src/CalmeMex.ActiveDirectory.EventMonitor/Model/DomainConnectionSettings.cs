namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    /// <summary>
    /// The domain the monitor watches and the account it reads it with (ConnectionSettings: server, domain, user name, password, protocol)
    /// </summary>
    public class DomainConnectionSettings : ConnectionSettings
    {
    }
}
