namespace CalmeMex.Model.Common.V3Api
{
    using CalmeMex.Model.Common.V2Api;

    public enum HmacSigningKeyType
    {
        SessionIdentifier,
        ApiKey,
        PrivateApiSigningKey
    }

    public enum CalmeMexClientType
    {
        WebBrowser,
        DesktopAgent,
        ActiveDirectoryConnector,
        InternetExplorerExtension,
        FirefoxExtension,
        ChromiumExtension,
        SafariExtension,
        EdgeExtension,
        WindowsPhone,
        ApplePhone,
        AndroidPhone
    }
}
