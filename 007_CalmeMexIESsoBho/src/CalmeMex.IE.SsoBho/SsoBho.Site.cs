using System;
using System.Runtime.InteropServices;
using SHDocVw;

namespace CalmeMex.IE.SsoBho
{
    public partial class SsoBho
    {
        /// <summary>
        /// Internet Explorer hands the plug-in its site when it loads it into a tab, and null when it unloads it: the plug-in finds
        /// the tab's browser through the site and follows its page loads (<see cref="OnDocumentComplete"/>,
        /// <see cref="OnProgressChange"/>) and its closing (<see cref="OnQuit"/>).
        /// </summary>
        public void SetSite(object site)
        {
            _site = site;

            if (site == null)
            {
                if (_webBrowser != null)
                {
                    _webBrowser.DocumentComplete -= OnDocumentComplete;
                    _webBrowser.ProgressChange -= OnProgressChange;
                    _webBrowser.OnQuit -= OnQuit;
                    if (Marshal.IsComObject(_webBrowser))
                    {
                        Marshal.ReleaseComObject(_webBrowser);
                    }
                    _webBrowser = null;
                }
            }
            else
            {
                var serviceProvider = (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)site;
                Guid serviceGuid = typeof(IWebBrowserApp).GUID;
                Guid riid = typeof(IWebBrowser2).GUID;
                serviceProvider.QueryService(ref serviceGuid, ref riid, out IntPtr ppvObject);
                _webBrowser = Marshal.GetObjectForIUnknown(ppvObject) as WebBrowser;
                Marshal.Release(ppvObject);

                _webBrowser.DocumentComplete += OnDocumentComplete;
                _webBrowser.ProgressChange += OnProgressChange;
                _webBrowser.OnQuit += OnQuit;
            }
        }
    }
}
