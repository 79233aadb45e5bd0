#pragma warning disable 1591

namespace CalmeMex.Android
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource 
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
		}
		
		public partial class Attribute
		{
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public partial class Drawable
		{
			// aapt resource value: 0x7f010000
			public const int back = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int forward = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int icon = 2130771970;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f020000
			public const int AccountNameTextView = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int AuthenticationValueEditText = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int AuthenticationValueTextView = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int BackButton = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int Background = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int BadgeText = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int BookmarkDescription = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int BookmarkLayout = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int BookmarkNotes = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int BookmarkPassword = 2130837513;
			
			// aapt resource value: 0x7f02000c
			public const int BookmarksListView = 2130837516;
			
			// aapt resource value: 0x7f02000a
			public const int BookmarkUrl = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int BookmarkUsername = 2130837515;
			
			// aapt resource value: 0x7f02000d
			public const int BusyIndicator = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int CallButton = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int CancelButton = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int ContinueButton = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int CopyGoogleSetupKeyButton = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int CopyPasswordButton = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int CopyUsernameButton = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int DeviceTextView = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int DoneButton = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int DuoDevicesListView = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int FaviconView = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int ForwardButton = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int GoogleAuthenticatorLinearLayout = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int GoogleSetupKeyTextView = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int InfoButton = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int LoadingIndicator = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int LoginStepTextView = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int NoAppsLabel = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int NotesLabel = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int PinEditText = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int PushButton = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int RevealPasswordButton = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int SelectUserTextView = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int ShowCheckBox = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int SkipButton = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int SubtitleText = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int TextButton = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int TitleText = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int UnlockButton = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int UsernameTextView = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int UsersListView = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int WebView = 2130837548;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int AuthenticationStep = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int Bookmarks = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int BookmarkView = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int Browser = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int DuoDeviceView = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int Info = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int Intermediate = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int PinLock = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int SelectUser = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int SetPin = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int UserView = 2130903050;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class String
		{
			
			// aapt resource value: 0x7f040000
			public const int ApplicationName = 2130968576;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
