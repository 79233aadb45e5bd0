/*
 * Enumerations that name which key an HMAC signature uses and which kind of client is calling.
 * Both take implicit values counting from zero, so inserting or reordering members changes the
 * numbers of the members that follow.
 */
namespace CalmeMex.Model.Common.V3Api
{
    using CalmeMex.Model.Common.V2Api;

    public enum HmacSigningKeyType
    {
        SessionIdentifier,
        ApiKey,
        PrivateApiSigningKey,
        Client,
        RowiseAccount,
        SessionIdentifier2FaNotRequiredOrVerified,
        RawBinaryDataFromBase64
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
