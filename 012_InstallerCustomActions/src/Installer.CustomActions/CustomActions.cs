/*
 * Validates the installer's ACCOUNT and PASSWORD properties and reports the outcome only through
 * session properties, since every path returns Success. Flags are reset first, then only names
 * containing '@' go on to an LDAP bind with the supplied credentials. A successful bind leads to
 * retried attempts to grant the logon-as-service right to the name before the '@'.
 */
using System;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Deployment.WindowsInstaller;

using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.Installer.CustomActions {
    public static class CustomActions {
        [CustomAction]
		public static ActionResult Adc_CheckAdAccountCanLogin(Session session)
		{
			session.Log("Validating account details");
			// Defaults go first so each early return leaves every flag defined, with -1 marking a
			// step never reached.
			session["AUTHORISED"] = "1";
			session["ACCOUNT_IS_UPN"] = "-1";
			session["DOMAIN_ADMIN"] = "1";
			session["LOGON_AS_SERVICE"] = "-1";


			var account = session["ACCOUNT"];
			var password = session["PASSWORD"];


			//test to see if the name entered is a UPN (is there an @ involved)
			if (!Regex.IsMatch(account, @"\A.*@.*\Z"))
			{
				// Names without '@' stop here, leaving AUTHORISED at "1" and LOGON_AS_SERVICE at
				// "-1".
				session["ACCOUNT_IS_UPN"] = "0";
				return ActionResult.Success;
			}
			session["ACCOUNT_IS_UPN"] = "1";


			if (!BindUser(account, password))
			{
				session["AUTHORISED"] = "0";
				session["MAGIC_MESSAGE_RESPONSE"] = $"Unable to log in as {account} with the supplied password.";
				return ActionResult.Success;
			}


			var samAccountName = account.Substring(0, account.IndexOf('@'));
			if (GrantUserLogonAsService(samAccountName, 3))
			{
				session["MAGIC_MESSAGE_RESPONSE"] = $"Success in user checking for {account}.";
				session["LOGON_AS_SERVICE"] = "1";
			}
			else
			{
				session["MAGIC_MESSAGE_RESPONSE"] = $"Unable to grant {account} the right of logging in as a service.";
				session["LOGON_AS_SERVICE"] = "0";
			}


			return ActionResult.Success;
		}

		private static bool BindUser(string upn, string password)
	    {
			var di = new LdapDirectoryIdentifier((string[])null, false, false);
			var nc = new NetworkCredential(upn, password);


			using (var conn = new LdapConnection(di, nc))
			{
				try
				{
					// Any bind exception, such as a rejected password, is reported as false.
					conn.Bind();
					return true;
				}
				catch
				{
					return false;
				}
			}
		}

		private static bool GrantUserLogonAsService(string samAccountName, uint maxTries)
	    {
		    var success = false;

		    // With maxTries 3 there are at most three attempts, each failure followed by a
		    // one-second pause.
		    while (!success && maxTries > 0)
		    {
			    try
			    {
				    Win32Helper.GrantUserLogonAsService(samAccountName);
				    success = true;
			    }
			    catch
			    {
				    maxTries -= 1;
				    Thread.Sleep(1000);
			    }
		    }

		    return success;
	    }
    }
}
