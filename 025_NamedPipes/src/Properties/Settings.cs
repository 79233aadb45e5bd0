namespace CalmeMex.Desktop.Service.Properties
{
	/// <summary>
	/// The library's settings, read from the host's configuration file (applicationSettings section).
	/// </summary>
	internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>The folder holding the test Windows applications that the test bookmark providers launch</summary>
		[global::System.Configuration.ApplicationScopedSetting()]
		[global::System.Configuration.DefaultSettingValue("")]
		public string TestAppFolder
		{
			get { return (string)this["TestAppFolder"]; }
		}
	}
}
