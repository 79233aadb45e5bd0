/*
 * Holds vault session values as settable properties; UserSessionId stays null until it is
 * assigned.
 */
namespace CalmeMex.IE.SsoBho
{
  public class VaultSessionData
  {
    public string SessionIdentifier { get; set; }
    public string SystemUserIdentifier { get; set; }
    public string PersonKeyEncryptionKey { get; set; }
    public string VaultUrl { get; set; }
    public int? UserSessionId { get; set; }
  }
}
