/*
 * Supplies a fixed set of example login entries, each a display title paired with the address of a
 * sign-in or home page. The static property builds the list on every read, so callers share
 * nothing, and ExampleLogin is the plain pair it is made of. The entries are hard-coded, so
 * changing the examples means editing this file.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models.Demo
{
    /// <summary>
    /// Static, so it holds no state and needs no instance; all data sits inside the property
    /// getter.
    /// </summary>
    public static class ExampleLogins
    {
        /// <summary>
        /// Each get returns a brand new list of thirteen entries in the order written. A caller
        /// that adds, removes or edits items changes only its own copy, and reading the property
        /// twice yields two distinct lists.
        /// </summary>
        public static List<ExampleLogin> Logins
        {
            get
            {
                // Built with object and collection initializers; C# allows the trailing comma
                // after the last entry.
                return new List<ExampleLogin>()
                    {
                        new ExampleLogin()
                            {
                                // Each entry sets only LoginTitle and LoginUrl. Several addresses
                                // carry query strings that are already percent-encoded, so
                                // encoding them again would change them.
                                LoginTitle = "Dropbox",
                                LoginUrl = "https://www.dropbox.com/home"
                            },
                        new ExampleLogin()
                            {
                                LoginTitle = "Amazon web services",
                                LoginUrl = "https://aws.amazon.com/console/"
                            },
                         new ExampleLogin()
                            {
                                LoginTitle = "Office 365",
                                LoginUrl = "https://login.microsoftonline.com/"
                            },
                        new ExampleLogin()
                            {
                                LoginTitle = "NetSuite",
                                LoginUrl = "https://system.netsuite.com/pages/login.jsp"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "GotoMeeting",
                                LoginUrl = "https://login.citrixonline.com/login?service=https%3A%2F%2Fglobal.gotomeeting.com%2Fj_spring_cas_security_check"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "Atlassian",
                                LoginUrl = "https://calmemex.atlassian.net/secure/Dashboard.jspa"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "Hootsuite",
                                LoginUrl = "https://hootsuite.com/login?redirect=%2Fauth%2Fauthorize%3Fclient_id%3DNJ583PzkwibvhraAZGyz%26redirect_uri%3Dhttps%253A%252F%252Fhootsuite.com%252Flogin%252Foauth2complete%26state%3D279773764a35cca961e96e8f3f7b054a%26scope%3D%26response_type%3Dcode%26approval_prompt%3Dauto%26startExternalMethod%3D&oauth2Authorize=1&method="
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "Prezi",
                                LoginUrl = "https://prezi.com/login/"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "Docusign",
                                LoginUrl = "https://www.docusign.net/member/MemberLogin.aspx"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "LinkedIn",
                                LoginUrl = "https://www.linkedin.com/"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "Stripe",
                                LoginUrl = "https://dashboard.stripe.com/login"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "Salesforce",
                                LoginUrl = "https://login.salesforce.com/"
                            },
                           new ExampleLogin()
                            {
                                LoginTitle = "Cisco",
                                LoginUrl = "https://sso.cisco.com/autho/forms/CDClogin.htm"
                            },
                    };
            }
        }
    }

    /// <summary>
    /// Plain title and address pair with no checks, so either value may be null when built
    /// elsewhere.
    /// </summary>
    public class ExampleLogin
    {
        public string LoginTitle { get; set; }
        public string LoginUrl { get; set; }
    }
}
