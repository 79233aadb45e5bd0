using System.Windows.Forms;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;

namespace CalmeMex.ActiveDirectory.Connector.Management.App
{
    /// <summary>
    /// The app's main window: the AD connector's settings as AdcSettingsHelper reads them from this program's .exe.config,
    /// one row per setting under its key in that file (the secrets only as set or not)
    /// </summary>
    public partial class ServiceManagerForm : Form
    {
        public ServiceManagerForm()
        {
            InitializeComponent();
            configFileLabel.Text = "Settings in " + AdcSettingsHelper.ConfigFileExeLocation + ".config";
            ShowSettings(AdcSettingsHelper.GetAdcSettings());
        }

        private void ShowSettings(AdcSettings settings)
        {
            settingsListView.Items.Clear();
            AddSetting("ApiServer", settings.ApiServer);
            AddSetting("AccountIdentifier", settings.AccountIdentifier);
            AddSecret("ApiKey", settings.ApiKey);
            AddSecret("SecurityToken", settings.SecurityToken);
            AddSecret("PrivateRsaKey", settings.EncryptedAccountPrivateKeyPem);
            AddSetting("AccountDirectoryId", settings.AccountDirectoryId.ToString());
            AddSetting("Domain", settings.DomainName);
            AddSetting("DomainServerHostIp", settings.DomainServerHostnameIp);
            AddSetting("BaseDn", settings.FilterBaseDn);
            AddSetting("Query", settings.FilterQuery);
            AddSetting("AgentUrl", settings.AgentURL);
            AddSetting("WindowsServiceName", settings.ServiceName);
            AddSetting("Service account", settings.AdUserName);
            AddSetting("LogLevel", settings.LogLevel.ToString());
            AddSetting("EnableUdpDiscovery", settings.EnableUdpDiscovery.ToString());
            AddSetting("UdpDiscoveryPort", settings.UdpDiscoveryPort.ToString());
            AddSetting("UploadUserAttributeChanges", settings.UploadUserAttributeChanges.ToString());
            AddSetting("EnableWmiGroupMonitoring", settings.EnableWmiGroupMonitoring.ToString());
            AddSetting("EnableLocalCache", settings.EnableLocalCache.ToString());
            AddSetting("LocalCacheMaxAge", settings.LocalCacheMaxAge.ToString());
            AddSetting("LocalCacheUpdateInterval", settings.LocalCacheUpdateInterval.ToString());
            AddSetting("EnableDomainMonitor", settings.EnableDomainMonitor.ToString());
            AddSetting("EnableSyslogLogging", settings.EnableSyslogLogging.ToString());
            AddSetting("SyslogHost", settings.SyslogHost);
            AddSetting("SyslogPort", settings.SyslogPort.ToString());
            AddSetting("SyslogFacility", settings.SyslogFacility.ToString());
            AddSetting("SyslogTransportType", settings.SyslogTransportType.ToString());
        }

        private void AddSetting(string name, string value)
        {
            settingsListView.Items.Add(new ListViewItem(new[] { name, value ?? "" }) { Name = name });
        }

        private void AddSecret(string name, string value)
        {
            AddSetting(name, string.IsNullOrEmpty(value) ? "" : "********");
        }
    }
}
