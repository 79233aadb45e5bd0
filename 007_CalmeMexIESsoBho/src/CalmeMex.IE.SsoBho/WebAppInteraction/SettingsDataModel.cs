/*
 * Holds the integer plugin settings filled by PluginSettings, and each value stays 0 unless a
 * matching code arrives.
 */
namespace CalmeMex.IE.SsoBho.WebAppInteraction
{
    public class SettingsDataModel
    {
        public int PluginStoreDefault { get; set; }
        public int EnableFormFinder { get; set; }
        public int VaultForeground { get; set; }
        public int OpenVaultOnStartup { get; set; }
        public int ShowPadlocks { get; set; }
    }
}
