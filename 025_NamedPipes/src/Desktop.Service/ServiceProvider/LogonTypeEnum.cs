namespace CalmeMex.Desktop.Service.ServiceProvider
{
    /// <summary>
    /// The kind of logon that AdLoginWithAdcProvider asks the web service to begin (BeginLoginRequestPayload.AuthenticationType).
    /// The number the web service gives it is in no file of the repository: it follows the AuthenticationType values (0-4) so as not to take one of them.
    /// </summary>
    public enum LogonTypeEnum
    {
        AdBeginLogonAdc = 5
    }
}
