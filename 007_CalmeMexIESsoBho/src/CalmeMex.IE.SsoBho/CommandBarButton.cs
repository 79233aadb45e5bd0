/*
 * COM object that Internet Explorer loads as a toolbar button: the host hands it a site through
 * SetSite, from which the browser window is obtained, and calls Exec on each click. Exec asks a
 * background process over a named pipe for its login state and opens the matching web app page in
 * a new tab. If the pipe does not become ready, it uses the URL from that process's config file
 * instead. A site must be set before Exec for any tab to open. The registration functions add and
 * remove the button's extension key when the assembly is registered for COM.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using CalmeMex.IE.SsoBho.Common;
using Newtonsoft.Json;
using CalmeMex.MethodsOverNamedPipe;
using Microsoft.Win32;

namespace CalmeMex.IE.SsoBho
{
    [ComVisible(true)]
    [Guid("F4CBFC08-2C4E-485C-83CD-EA8FABB43260")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CommandBarButton : IObjectWithSite, IOleCommandTarget
    {
        private object _site = null;
        private SHDocVw.IWebBrowser2 _webBrowser = null;

        public const string RegistryKeyPath = @"SOFTWARE\Microsoft\Internet Explorer\Extensions";

        static CommandBarButton()
        {
            // Requests whose name contains either assembly name are answered with the assembly
            // that defines a known type from it. Any other name returns null, so normal resolution
            // goes on.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                if (e.Name.Contains("CalmeMex.IE.SsoBho.Common"))
                {
                    return typeof(BackgroundStateArgument).Assembly;
                }
                else if (e.Name.Contains("CalmeMex.MethodsOverNamedPipe"))
                {
                    return typeof(PipeMessage).Assembly;
                }

                return null;
            };
        }

        /// <summary>
        /// Does nothing until SetSite has supplied a browser.
        /// </summary>
        private void OpenInNewTab(string url)
        {
            if(_webBrowser != null)
                _webBrowser.Navigate2(url, BrowserNavConstants.navOpenInNewTab);
        }

        # region IObjectWithSite Members
        public void GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            // The IUnknown from GetIUnknownForObject holds a reference that is released right
            // after the query, while ppvSite keeps its own reference from QueryInterface.
            IntPtr pUnk = Marshal.GetIUnknownForObject(_site);
            Marshal.QueryInterface(pUnk, ref riid, out ppvSite);
            Marshal.Release(pUnk);
        }

        public void SetSite(object pUnkSite)
        {
            var previousSite = _site;
            _site = pUnkSite;

            //release site
            if (pUnkSite == null)
            {
                // A null site means the host is detaching: the browser wrapper and the previous
                // site are released and the browser is cleared, so later clicks open nothing.
                if (_webBrowser != null)
                {
                    Marshal.ReleaseComObject(_webBrowser);
                }

                if (previousSite != null)
                {
                    Marshal.ReleaseComObject(previousSite);
                }
                _webBrowser = null;
            }
            else
            {
                // The browser is requested from the site as the IWebBrowserApp service with the
                // IWebBrowser2 interface ID, and the returned pointer is wrapped as a managed
                // object.
                Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = pUnkSite as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
                Guid serviceGuid = typeof(SHDocVw.IWebBrowserApp).GUID;
                Guid riid = typeof(SHDocVw.IWebBrowser2).GUID;
                serviceProvider.QueryService(ref serviceGuid, ref riid, out IntPtr ppvObject);
                _webBrowser = Marshal.GetObjectForIUnknown(ppvObject) as SHDocVw.IWebBrowser2;
            }
        }
        #endregion

        #region IOleCommandTarget Members

        /// <summary>
        /// Command group, ID and arguments are ignored, so every invocation does the same lookup
        /// and navigation.
        /// </summary>
        public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            var clientSide = new ClientSide(Definitions.PipeName, 1000);
            // A client not ready within five seconds is stopped and replaced once, so the pipe
            // gets up to about ten seconds before the config-file fallback.
            if (!clientSide.WaitUntilReady(TimeSpan.FromSeconds(5)))
            {
                clientSide.Stop();
                clientSide = new ClientSide(Definitions.PipeName, 1000);
            }

            if (clientSide.WaitUntilReady(TimeSpan.FromSeconds(5)))
            {
                clientSide.Invoke<object?, BackgroundStateArgument?>("BackgroundState", null)
                    .ContinueWith(
                    (task) =>
                    {
                        // Runs when the BackgroundState reply arrives. Result rethrows if the call
                        // faulted, and a null state opens nothing. A non-null whitelabel URL
                        // always wins: with none, a credentials login and an individual user, the
                        // tab opens WebAppUrl followed by /Individuals/Portal/ToVault.
                        var state = task.Result;
                        if (state != null)
                        {
                            if (!state.IsCredentialsLogin)
                            {
                                OpenInNewTab((state.WhitelabelWebAppUrl ?? state.WebAppUrl) + "/Login");                                
                            }
                            else
                            {
                                if (state.IsIndividualUser)
                                {
                                    OpenInNewTab((state.WhitelabelWebAppUrl ?? state.WebAppUrl) + "/Individuals/Portal/ToVault");
                                }
                                else
                                {
                                    OpenInNewTab((state.WhitelabelWebAppUrl ?? state.WebAppUrl) + "/Business/Portal/ToVault");
                                }
                            }
                        }
                    });
            }
            else
            {
                // Reads the background executable's .config file from this assembly's folder and
                // opens its WebAppUrl setting, but only when that value exists and is not blank.
                var backgroundDll = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CalmeMex.IE.SsoBho.Background.exe";
                var backgroundConfigDocument = new ConfigXmlDocument();
                backgroundConfigDocument.Load(backgroundDll + ".config");
                var backgroundConfig = BackgroundConfiguration.FromConfigXmlDocument(backgroundConfigDocument);

                if (!string.IsNullOrWhiteSpace(backgroundConfig.WebAppUrl))
                    OpenInNewTab(backgroundConfig.WebAppUrl);
            }

            // Returns 0 whether or not a tab was opened.
            return 0;
        }

        /// <summary>
        /// Reports success without filling prgCmds or pCmdText.
        /// </summary>
        public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            return 0;
        }
        #endregion

        #region Registration

        [ComRegisterFunction]
        public static void RegisterCommandTarget(Type type)
        {
            // The "B" format wraps the GUID in braces, and this string names the subkey and fills
            // the ClsidExtension value.
            string clsid = type.GUID.ToString("B");
            RegistryKey extensionKey = Registry.LocalMachine.OpenSubKey(RegistryKeyPath, true);
            if (extensionKey == null)
            {
                extensionKey = Registry.LocalMachine.CreateSubKey(RegistryKeyPath);
            }
            // An existing subkey is left untouched, so the button values are written only on first
            // registration and later registrations do not update the icon paths.
            RegistryKey sbCommand = extensionKey.OpenSubKey(clsid);
            if (sbCommand == null)
            {
                sbCommand = extensionKey.CreateSubKey(clsid);
                var fileInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                sbCommand.SetValue("ButtonText", "CalmeMex");
                sbCommand.SetValue("CLSID", "{1FBA04EE-3024-11d2-8F1F-0000F87ABD16}");
                sbCommand.SetValue("ClsidExtension", clsid);
                sbCommand.SetValue("Icon", fileInfo.DirectoryName + "\\Icons\\CalmeMex.ico");
                sbCommand.SetValue("HotIcon", fileInfo.DirectoryName + "\\Icons\\CalmeMex.ico");
                sbCommand.SetValue("Default Visible", "Yes");
                sbCommand.SetValue("ToolTip", "CalmeMex");
            }

            sbCommand.Close();
            extensionKey.Close();
        }

        [ComUnregisterFunction]
        public static void UnregisterCommandTarget(Type type)
        {
            string clsid = type.GUID.ToString("B");
            RegistryKey extensionKey = Registry.LocalMachine.OpenSubKey(RegistryKeyPath, true);
            if (extensionKey != null)
            {
                // Passing false turns a missing CLSID subkey into a no-op instead of an exception.
                extensionKey.DeleteSubKey(clsid, false);
                extensionKey.Close();
            }
        }

        #endregion
    }
}
