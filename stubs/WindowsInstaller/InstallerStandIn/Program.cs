using System;
using CalmeMex.Installer.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace InstallerStandIn
{
    /// <summary>
    /// Does Windows Installer's part for the AD connector's account check: a session holding ACCOUNT and PASSWORD, the custom action
    /// Adc_CheckAdAccountCanLogin, then the properties it set. The action binds to the domain controller of the settings
    /// (App.config, or DIRECTORYSERVICES_SERVER): the AD stand-in, stubs/ad-slapd/start.sh.
    ///   InstallerStandIn.exe [account [password]]      (default: svc-adc@corp.calmemex.test Service-Pass1)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var session = new Session();
            session["ACCOUNT"] = args.Length > 0 ? args[0] : "svc-adc@corp.calmemex.test";
            session["PASSWORD"] = args.Length > 1 ? args[1] : "Service-Pass1";

            ActionResult result = CustomActions.Adc_CheckAdAccountCanLogin(session);

            Console.WriteLine("Adc_CheckAdAccountCanLogin: " + result);
            foreach (string property in new[] { "AUTHORISED", "ACCOUNT_IS_UPN", "DOMAIN_ADMIN", "LOGON_AS_SERVICE", "MAGIC_MESSAGE_RESPONSE" })
                Console.WriteLine(property + "=" + session[property]);
            return result == ActionResult.Success ? 0 : 1;
        }
    }
}
