/*
 * Serializable pipe payload carrying an app title, a username and a password, plus two extra
 * values, each paired with its own Require flag.
 */
using System;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
	[Serializable]
	public class GetAppCredentialsBody
	{
		public string AppTitle { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public bool RequireExtaEnc1 { get; set; }
		public string ExtraEnc1 { get; set; }
		public bool RequireExtaEnc2 { get; set; }
		public string ExtraEnc2 { get; set; }
	}
}
