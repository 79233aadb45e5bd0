/*
 * Runs inside Internet Explorer as a COM object registered under the Browser Helper Objects key.
 * It injects bundled JavaScript and CSS into pages and selected frames, and relays messages
 * between those page scripts and a background process reached over a named pipe.
 * OnDocumentComplete feeds OnProgressChange, which runs RunScript directly on the first load and
 * then re-arms a one-shot timer with a delay derived from how often loads repeat. RunScript asks
 * the pipe whether the URL is blacklisted, then RunScriptsOnPage walks the documents returned by
 * GetDocumentsInFrameTree and picks the web app script, a control page's markup and script, or the
 * combined script with its stylesheet. Page messages arrive through the message point and go to
 * the pipe's HandleMessage; replies and pipe notices are pushed back into pages by HandleMessage.
 * The shared pipe client is replaced under a lock when it is not ready and is stopped for good by
 * OnQuit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.Win32;
using CalmeMex.IE.SsoBho.Common;
using SHDocVw;
using mshtml;
using Newtonsoft.Json;
using System.Web;

namespace CalmeMex.IE.SsoBho
{
    [ComVisible(true)]
    [Guid("8741521A-2759-4DAC-A1CD-B586675E916A")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class SsoBho : IObjectWithSite, IDisposable
    {
        #region Constructors and properties

        /// <summary>
        /// Wires the message point's MessageReceived event before any pipe notices are registered.
        /// The pipe client used here already exists, because field initializers run before this
        /// constructor body.
        /// </summary>
        public SsoBho()
        {
            // A fresh random identifier per instance tags every log line and pipe request, and
            // lets OpenUrlInTab notices be matched to this instance.
            BhoId = Guid.NewGuid().ToString();
            _messagePoint = new BhoMessagePoint();
            // Each message from a page script is forwarded to the background process and then,
            // depending on the reply, pushed back into the page. Every failure in this handler,
            // including the pipe calls, is swallowed so a page event never throws into the
            // browser.
            _messagePoint.MessageReceived += (s, message) =>
            {
                try
                {
                    // Waits up to PipeTimeoutSeconds (5 s) for the pipe. If it is still not ready,
                    // the client is rebuilt once; the message is dropped when the rebuilt client
                    // is not ready either.
                    if (!_clientSide.WaitUntilReady(TimeSpan.FromSeconds(PipeTimeoutSeconds)))
                    {
                        RecreateClientSideNamedPipe("when receiving a message");
                    }
                    if (_clientSide.Ready)
                    {
                        // The round trip and the later DOM work run on a new STA thread that is
                        // not joined, so the event handler returns at once and MSHTML objects are
                        // touched from a single-threaded apartment.
                        var thread = new Thread(() =>
                        {
                            try
                            {
                                _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " received message \"" + message.MessageName + "\".");
                                // Blocks this worker thread until the server answers; the branches
                                // below depend only on the reply.
                                var responseData = _clientSide.Invoke<HandleMessageArgument, HandleMessageArgument>(nameof(ServerSide.HandleMessage), new HandleMessageArgument(BhoId, message.MessageName, message.Data, false)).Result;
                                // There are three outcomes. A reply flagged for redirect delivers
                                // the original message unchanged. An unflagged reply with data
                                // replaces the name and data before delivery. An unflagged reply
                                // without data ends handling, and nothing reaches the page.
                                if (!responseData.RedirectMessageToContentScript)
                                {
                                    if (responseData.Data != null)
                                    {
                                        message.Data = responseData.Data;
                                        message.MessageName = responseData.Name;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                // The message keeps its frame UUIDs, so HandleMessage either
                                // queues it for one frame or broadcasts it to the whole frame
                                // tree.
                                HandleMessage(message);
                            }
                            catch { }
                        });
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                    }
                }
                catch { }
            };
            // Registers notice handlers on the client built by the field initializer;
            // RecreateClientSideNamedPipe repeats this for every replacement client.
            SetUpClientSideNamedPipe();
        }

        /// <summary>
        /// Swaps in a new pipe client under _clientSideLockObject, which OnQuit also takes, so a
        /// replacement and shutdown never overlap. The optional text only appears in the log line.
        /// </summary>
        private void RecreateClientSideNamedPipe(string whereOrWhen = null)
        {
            lock (_clientSideLockObject)
            {
                // _clientSideStopped is set only by OnQuit, so after shutdown no new client is
                // ever created.
                if (_clientSideStopped)
                {
                    return; /*$$NOTE$$ Stopped host cannot be reconnected */
                }
                var oldClientSide = _clientSide;
                // The field points at the new client before its handlers are registered and before
                // readiness is known. Callers reading _clientSide afterwards get the new instance
                // even if it never becomes ready.
                _clientSide = new MethodsOverNamedPipe.ClientSide(Definitions.PipeName, PipeTestTimeoutMilliseconds);
                SetUpClientSideNamedPipe();
                // Waiting up to 5 s here only decides whether success is logged; the swap has
                // happened either way.
                if (_clientSide.WaitUntilReady(TimeSpan.FromSeconds(PipeTimeoutSeconds)))
                {
                    _clientSide.Log(LogLevel.Notice, "BHO " + BhoId + " recreated its named pipe" + (string.IsNullOrWhiteSpace(whereOrWhen) ? string.Empty : " " + whereOrWhen) + ".");
                }
                // The old client is stopped last, after the field already refers to its
                // replacement.
                oldClientSide.Stop(); /*$$NOTE$$ Ensure that the bad connection is closed in a clean way */
            }
        }

        /// <summary>
        /// Maps server notices onto page messages or tab actions. The first four notices become
        /// ContentApiMessageEvent objects without frame UUIDs, which HandleMessage broadcasts to
        /// every document in the page's frame tree.
        /// </summary>
        private void SetUpClientSideNamedPipe()
        {
            _clientSide.RegisterNotice<BookmarksUnlockedArgument>(nameof(IServerSide.BookmarksUnlocked), (o) =>
            {
                // The STA thread is joined, so the notice callback blocks until the message has
                // been pushed into all documents.
                var thread = new Thread(() =>
                {
                    // The payloads are JSON text: the bookmark id list and the LoggedIn value are
                    // serialized, RefreshBookmarks carries null data, and Logout carries the
                    // literal text null.
                    var message = new ContentApiMessageEvent("DataSetInstancesUnlocked", JsonConvert.SerializeObject(o.BookmarkDataSetInstanceIds), null, null);
                    HandleMessage(message);
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            });
            _clientSide.RegisterNotice<RefreshBookmarksArgument>(nameof(IServerSide.RefreshBookmarks), (o) =>
            {
                var thread = new Thread(() =>
                {
                    var message = new ContentApiMessageEvent("RefreshBookmarks", null, null, null);
                    HandleMessage(message);
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            });
            _clientSide.RegisterNotice<LoggedInArgument>(nameof(IServerSide.LoggedIn), (o) =>
            {
                var thread = new Thread(() =>
                {
                    var message = new ContentApiMessageEvent("IsLoggedIn", JsonConvert.SerializeObject(o.LoggedIn), null, null);
                    HandleMessage(message);
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            });
            _clientSide.RegisterNotice<LoggedOutArgument>(nameof(IServerSide.LoggedOut), (o) =>
            {
                var thread = new Thread(() =>
                {
                    var message = new ContentApiMessageEvent("Logout", "null", null, null);
                    HandleMessage(message);
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            });
            _clientSide.RegisterNotice<OpenUrlInTabArgument>(nameof(IServerSide.OpenUrlInTab), (o) =>
            {
                // Only an instance whose BhoId equals the one in the notice opens the tab; others
                // ignore it.
                if (o.BhoId == BhoId)
                {
                    OpenInNewTab(o.Foreground, o.Url);
                }
            });
            // The notice payload is ignored; TryOpenNextUrl asks the server for the queued URL
            // itself.
            _clientSide.RegisterNotice<UrlToOpenArgument>(nameof(IServerSide.UrlToOpen), (o) => { TryOpenNextUrl(); });
            // The handler reads the _clientSide field when it fires, not the instance it was
            // attached to.
            _clientSide.ServerDisconnected += (s, e) =>
            {
                _clientSide.UnregisterNotice(nameof(IServerSide.BookmarksUnlocked));
                _clientSide.UnregisterNotice(nameof(IServerSide.LoggedIn));
                _clientSide.UnregisterNotice(nameof(IServerSide.LoggedOut));
                _clientSide.UnregisterNotice(nameof(IServerSide.OpenUrlInTab));
                _clientSide.UnregisterNotice(nameof(IServerSide.UrlToOpen));
            };
        }

        /// <summary>
        /// Runs once per AppDomain before any instance is built, so the resolver is in place before
        /// the constructor touches pipe or JSON types.
        /// </summary>
        static SsoBho()
        {
            // Names are matched by substring, so any version, culture or key token in the request
            // resolves to the assembly that holds the named type. Returning null leaves other
            // names unresolved by this handler.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                if (e.Name.Contains("CalmeMex.IE.SsoBho.Common")) { return typeof(BackgroundStateArgument).Assembly; }
                if (e.Name.Contains("CalmeMex.MethodsOverNamedPipe")) { return typeof(MethodsOverNamedPipe.PipeMessage).Assembly; }
                if (e.Name.Contains("Newtonsoft.Json")) { return typeof(Newtonsoft.Json.IJsonLineInfo).Assembly; }

                return null;
            };
        }

        #endregion Constructors and properties

        #region Internal methods

        /// <summary>
        /// Runs when the DOM tree of a webpage is finished loading as opposed to when all the
        /// resources for that page are complete
        /// </summary>
        public void OnDocumentComplete(object pDisp, ref object URL)
        {
            // The object passed in is released at once because only the completion itself matters.
            // The call is then handled exactly like a finished progress event, signalled by -1.
            if (Marshal.IsComObject(pDisp)) Marshal.ReleaseComObject(pDisp);
            OnProgressChange(-1, 0);
        }

        /// <summary>
        /// Delivers a message either to one frame through the message point, or to every document
        /// of the current page by injecting a script that calls the page-side processMessage
        /// function.
        /// </summary>
        public void HandleMessage(ContentApiMessageEvent eventArgs)
        {
            // A non-blank frame UUID switches to the targeted path. The whole event is serialized
            // to JSON and queued under the target UUID, or under the sending UUID when no target
            // is set, and nothing is injected.
            if (!string.IsNullOrWhiteSpace(eventArgs.TargetFrameUUID) || !string.IsNullOrWhiteSpace(eventArgs.SendingFrameUUID))
            {
                /*$$NOTE$$ Message targeteded for a specific frame */
                _messagePoint.AddMessageResponse(
                    !string.IsNullOrWhiteSpace(eventArgs.TargetFrameUUID) ? eventArgs.TargetFrameUUID : eventArgs.SendingFrameUUID, /*$$NOTE$$ when responding, SendingFrameUUID takes priority. */
                    JsonConvert.SerializeObject(eventArgs)
                );
                return;
            }
            // The document is read inside a try because the browser may not expose one at this
            // moment. Any failure or a null document ends delivery silently.
            HTMLDocument pageDocument = null;
            try
            {
                pageDocument = _webBrowser.Document;
            }
            catch
            {
                return;
            }
            if (pageDocument == null)
            {
                return; /*$$NOTE$$ Not a document view */
            }
            try
            {
                // JavaScriptStringEncode escapes quotes, backslashes and control characters
                // without adding surrounding quotes; the script template supplies those.
                var jsEscapedMessageData = HttpUtility.JavaScriptStringEncode(eventArgs.Data); /*$$NOTE$$ Response data could contain characters that break javascript strings */
                // This branch is reached only when both UUIDs are blank. previousFrameUUID is
                // therefore always the JavaScript literal null here, and sendingFrameUUID is a
                // quoted blank string, e.g. '' when SendingFrameUUID is null.
                var previousFrameUUID = string.IsNullOrWhiteSpace(eventArgs.TargetFrameUUID) ? "null" : "'" + eventArgs.TargetFrameUUID + "'"; /*$$NOTE$$ When responding to a message a Target Frame UUID is sent so that the message may be passed down to the correct iframe. */
                var sendingFrameUUID = "'" + eventArgs.SendingFrameUUID + "'"; /*$$NOTE$$ When sending or responding, always include current frame UUID. */
                // For a message named Logout with data null, the script calls
                // processMessage('Logout', 'null', null, ''). Pages without the API object do
                // nothing, and thrown errors go to the console.
                var script = @"try { if (typeof CalmeMexApi != 'undefined') { CalmeMexApi.message.processMessage('" + eventArgs.MessageName + "', '" + jsEscapedMessageData + "', " + previousFrameUUID + ", " + sendingFrameUUID + "); } } catch(e) {  console.log(e); }";
                var documentsInFrameTree = new List<HTMLDocument>();

                // The returned list starts with pageDocument itself, followed by the qualifying
                // frame documents.
                documentsInFrameTree = GetDocumentsInFrameTree(pageDocument);

                foreach (var document in documentsInFrameTree)
                {
                    try
                    {
                        // noRepeat is false, so the delivery script carries no marker attribute. A
                        // failure on one document is logged and the loop moves on to the next.
                        RunScriptOnDocument(document, script, false);
                    }
                    catch (Exception e)
                    {
                        _clientSide.Log(LogLevel.Warn, e, "BHO " + BhoId + " failed to send message \"" + eventArgs.MessageName + "\".");
                    }
                    // Each document's runtime wrapper is released after its script has run.
                    if (Marshal.IsComObject(document)) Marshal.ReleaseComObject(document);
                }
                if (Marshal.IsComObject(pageDocument)) Marshal.ReleaseComObject(pageDocument);
                _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " sent message \"" + eventArgs.MessageName + "\".");
            }
            catch
            {
                _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " was unable to send message \"" + eventArgs.MessageName + "\".");
            }
        }

        /// <summary>
        /// Returns true when the URL was handed to Navigate2 or was deliberately not opened.
        /// Returns false when there is no browser or Navigate2 threw; TryOpenNextUrl uses false to
        /// put the URL back in the queue.
        /// </summary>
        public bool OpenInNewTab(bool foreground, string url)
        {
            var openedNewTab = false;
            if (_webBrowser != null)
            {
                try
                {
                    var locationUrl = GetWebBrowserUrl(_webBrowser);
                    // When both the requested URL and the current page match the web app, nothing
                    // is opened and true is reported, so the URL counts as handled. Each
                    // UrlIsCalmeMexWebApp call makes blocking pipe requests.
                    if (UrlIsCalmeMexWebApp(url) && locationUrl != null && UrlIsCalmeMexWebApp(locationUrl))
                    {
                        return true;
                    }
                    /*$$NOTE$$ Internet Explorer should not be focused if background navigation is desired, unlike with Google Chrome, otherwise the navigation will be changed and submitted in the foreground any way. */
                    object navigateUrl = url;
                    // The flag selects a foreground new tab or a background tab. The remaining
                    // optional Navigate2 arguments are Type.Missing, so COM treats them as
                    // omitted.
                    object navigateFlags = foreground ? BrowserNavConstants.navOpenInNewTab : BrowserNavConstants.navOpenInBackgroundTab;
                    object targetFrameName = Type.Missing;
                    object postData = Type.Missing;
                    object headers = Type.Missing;
                    _webBrowser.Navigate2(ref navigateUrl, ref navigateFlags, ref targetFrameName, ref postData, ref headers);
                    openedNewTab = true;
                }
                catch { } /*$$NOTE$$ E_UNEXPECTED. This can happen if you interrupt navigation, i.e. move to another page while navigation is still in progress */
            }
            else
            {
                _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " didn't find a browser to open " + url + " with.");
            }
            return openedNewTab;
        }


        /// <summary>
        /// Gets a URL from the background script if there are any URLs in the queue and opens it
        /// in a new tab/window/instance
        /// </summary>
        private void TryOpenNextUrl()
        {
            // The request is asynchronous, and its continuation runs later on a thread pool thread
            // without this method waiting. A null result means no URL is queued.
            _clientSide.Invoke<object, UrlToOpenArgument>(nameof(ServerSide.GetUrlToOpen), null).ContinueWith((t) =>
            {
                if (t.Result != null)
                {
                    var result = OpenInNewTab(t.Result.Foreground, t.Result.Url);
                    if (!result)
                    {
                        // A URL that could not be opened is sent back with SetUrlToOpen; that task
                        // is not awaited.
                        _clientSide.Invoke<UrlToOpenArgument, object>(nameof(ServerSide.SetUrlToOpen), t.Result).ConfigureAwait(false);
                    }
                }
            });
        }

        /// <summary>
        /// Reads the user agent of the document's window and rejects only agents that report an
        /// MSIE version of 7 or below. Failing to read the user agent counts as incompatible.
        /// </summary>
        public bool IsCompatibleIeVersion(HTMLDocument treeDocument)
        {
            string userAgent = null;
            try
            {
                userAgent = treeDocument.parentWindow.navigator.userAgent;
            }
            catch
            {
                return false;
            }
            // The agent is split on semicolons, and the text "MSIE " is removed from the first
            // segment containing MSIE, so a segment " MSIE 7.0" leaves " 7.0".
            var ieVersion = userAgent
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .FirstOrDefault((u) => u.Contains("MSIE"))
                ?.Replace("MSIE ", string.Empty);
            // A user agent with no MSIE segment counts as compatible, and so does version text
            // that Version.TryParse rejects.
            if (string.IsNullOrEmpty(ieVersion))
            {
                return true;
            }
            // When the text parses, only a major version above 7 passes: major 8 returns true,
            // major 7 returns false.
            if (Version.TryParse(ieVersion, out var parsedVersion))
            {
                return parsedVersion.Major > 7;
            }
            return true;
        }

        /// <summary>
        /// Executes script text in the page's context by inserting an inline script element into
        /// the first head element. A document without a readable head is logged and skipped.
        /// </summary>
        private void RunScriptOnDocument(HTMLDocument document, string script, bool noRepeat)
        {
            HTMLHeadElement headElement = null;
            try
            {
                // tags("head") followed by item(null, 0) picks the first head element; any COM
                // error leaves headElement null.
                IHTMLElementCollection headElementCollection = document.all.tags("head");
                headElement = headElementCollection.item(null, 0);
            }
            catch { }
            if (headElement == null)
            {
                _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " didn't find a document head.");
                return;
            }
            var element = (IHTMLScriptElement)document.createElement("script");
            // noRepeat only sets the element's htmlFor attribute to a fixed value; nothing in this
            // class reads that attribute back.
            if (noRepeat)
            {
                element.htmlFor = "CalmeMex";
            }
            element.type = "text/javascript";
            element.text = script;
            // Inserting the inline script element runs its text at that moment, so removing the
            // element right after does not undo its effects and leaves the head as it was.
            headElement.appendChild((IHTMLDOMNode)element);
            headElement.removeChild((IHTMLDOMNode)element);
        }

        /// <summary>
        /// Chooses one script for the whole page from the top-level browser URL, then handles every
        /// document of the frame tree. Marked documents are skipped, control pages get their own
        /// markup and script, and all others get the chosen script, plus CSS when the combined
        /// script is used.
        /// </summary>
        private void RunScriptsOnPage(HTMLDocument document)
        {
            var webBrowserUrl = GetWebBrowserUrl(_webBrowser);
            if (webBrowserUrl == null)
            {
                return;
            }

            var isWebApp = UrlIsCalmeMexWebApp(webBrowserUrl);
            // Web app pages get the web app script; every other page gets the combined script and
            // the content stylesheet. Both come from embedded resources and are null when missing.
            var script = isWebApp ? WebAppScript : CombinedScript;
            if (string.IsNullOrWhiteSpace(script))
            {
                _clientSide.Log(LogLevel.Warn, "BHO " + BhoId + " is unable to load the " + (isWebApp ? "web app" : "combined") + " script.");
                return;
            }

            _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " is applying CSS and running the " + (isWebApp ? "web app" : "combined") + " script at " + webBrowserUrl + ".");
            var documentsInFrameTree = GetDocumentsInFrameTree(document);

            foreach (var treeDocument in documentsInFrameTree)
            {
                var documentUrl = GetHtmlDocumentUrl(treeDocument);
                _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " is deciding what to do on document " + (documentUrl ?? "with a null location") + ".");
                // An element named CalmeMexScriptsRan in the document is taken to mean scripts
                // already ran there, so nothing is injected again.
                if (CalmeMexScriptRanOnDocument(treeDocument))
                {
                    _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " found that script had already run on document " + (documentUrl ?? "with a null location") + ".");
                }
                else if (UrlIsCalmeMexControl(documentUrl))
                {
                    // Control documents are recognized by their own URL, not the browser URL, and
                    // are released inside RunScriptsOnCalmeMexControl.
                    RunScriptsOnCalmeMexControl(treeDocument);
                }
                else
                {
                    // Documents that fail the version check get neither CSS nor script, but they
                    // are still released below.
                    if (IsCompatibleIeVersion(treeDocument))
                    {
                        if (!isWebApp)
                        {
                            _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " is applying CSS and running the combined script on document " + (documentUrl ?? "with a null location") + ".");
                            try
                            {
                                // createStyleSheet with an empty URL and index 0 adds an empty
                                // sheet, and its text is then replaced with the embedded
                                // stylesheet.
                                var styleSheet = treeDocument.createStyleSheet(string.Empty, 0);
                                styleSheet.cssText = Stylesheet;
                                if (Marshal.IsComObject(styleSheet)) Marshal.ReleaseComObject(styleSheet);
                            }
                            catch (Exception e)
                            {
                                if (e.HResult == -2147467259) /*$$NOTE$$ Exception from HRESULT 0x80004005 "Exception handled in event handler" */
                                {
                                    _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " failed to insert CSS script into document " + documentUrl + " HRESULT -2147467259.");
                                }
                                else
                                {
                                    _clientSide.Log(LogLevel.Warn, e, "BHO " + BhoId + " failed to insert CSS script into document " + documentUrl + ".");
                                }
                            }
                        }
                        else
                        {
                            _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " is running the web app script on document " + (documentUrl ?? "with a null location") + ".");
                        }
                        try
                        {
                            // The message point is set up on this document's window before the
                            // script is inserted. The wrapper's error path calls
                            // window.bhoMessagePoint.sendMessageToBho.
                            _messagePoint.SetUp(treeDocument.parentWindow, _clientSide);
                            // The wrapper runs the bundled script only when the page has no
                            // CalmeMexApi object yet and has a body. A thrown error is logged to
                            // the console and reported as a LogJavascriptException message, with
                            // its message and name joined.
                            script = "(function() { try{ if (typeof CalmeMexApi === 'undefined' && document != null && document.body != null) { " + script + " } } catch(e) { console.log(e); window.bhoMessagePoint.sendMessageToBho(\"LogJavascriptException\", e.message+e.name, null); };})()";
                            // noRepeat is true here, so the injected element carries the htmlFor
                            // marker.
                            RunScriptOnDocument(treeDocument, script, true);
                        }
                        catch (COMException e)
                        {
                            if (e.HResult == -2147352319) /*$$NOTE$$ Happens if the script failed to execute due to a syntax error */
                            {
                                _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " failed to run the " + (isWebApp ? "web app" : "combined") + " script at " + webBrowserUrl + " due to a Javascript syntax error (HRESULT 0x80020101).");
                            }
                            else
                            {
                                _clientSide.Log(LogLevel.Warn, e, "BHO " + BhoId + " COM exception, failed to run the " + (isWebApp ? "web app" : "combined") + " script at " + webBrowserUrl + ".");
                            }
                        }
                        catch (Exception e)
                        {
                            _clientSide.Log(LogLevel.Info, e, "BHO " + BhoId + " failed to run the " + (isWebApp ? "web app" : "combined") + " script at " + webBrowserUrl + ".");
                        }
                    }
                    if (Marshal.IsComObject(treeDocument)) Marshal.ReleaseComObject(treeDocument);
                }
            }
        }

        /// <summary>
        /// Looks elements up by name; any count above zero counts as already handled.
        /// </summary>
        private bool CalmeMexScriptRanOnDocument(HTMLDocument treeDocument)
        {
            return treeDocument.getElementsByName("CalmeMexScriptsRan").length > 0;
        }

        /// <summary>
        /// Fills a control document with one of four bundled HTML bodies, its stylesheet plus the
        /// bootstrap stylesheet, and its script. The choice depends on the page path found in the
        /// document URL.
        /// </summary>
        private void RunScriptsOnCalmeMexControl(HTMLDocument document)
        {

            var documentUrl = GetHtmlDocumentUrl(document);
            // The URL must contain an '=', or the indexing throws before any try block. The text
            // after the first '=' is cut at the first '?', so x=loginList/loginList.html?tab=2
            // gives loginList/loginList.html.
            var scriptPath = documentUrl.Split(new[] { '=' })[1]
                .Split(new[] { '?' })[0];

            var script = "";
            var body = "";
            var style = "";
            // A path matching none of the cases leaves script, body and style empty. Then only the
            // bootstrap stylesheet is added, the body is cleared, and an empty wrapped script
            // runs.
            switch (scriptPath)
            {
                case "loginList/loginList.html":
                    script = LoginListScript;
                    body = LoginListHtml;
                    style = LoginListStylesheet;
                    break;
                case "savedCredentials/savedCredentials.html":
                    script = SavedCredentialsScript;
                    body = SavedCredentialsHtml;
                    style = SavedCredentialsStylesheet;
                    break;
                case "keyComponentControl/keyComponentControl.html":
                    script = KeyComponentControlScript;
                    body = KeyComponentControlHtml;
                    style = KeyComponentControlStylesheet;
                    break;
                case "overlay/overlay.html":
                    script = OverlayScript;
                    body = OverlayHtml;
                    style = OverlayStylesheet;
                    break;
            }


            try
            {
                var styleSheet = document.createStyleSheet(string.Empty, 0);
                // The control's own stylesheet comes first and bootstrap follows; a null resource
                // adds nothing to the concatenation.
                styleSheet.cssText = style + BootstrapStylesheet;
                if (Marshal.IsComObject(styleSheet)) Marshal.ReleaseComObject(styleSheet);
            }
            catch (Exception e)
            {
                if (e.HResult == -2147467259) /*$$NOTE$$ Exception from HRESULT 0x80004005 "Exception handled in event handler" */
                {
                    _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " failed to insert CSS script into document " + documentUrl + " HRESULT -2147467259.");
                }
                else
                {
                    _clientSide.Log(LogLevel.Warn, e, "BHO " + BhoId + " failed to insert CSS script into document " + documentUrl + ".");
                }
            }
            try
            {
                // The body markup is replaced before the script runs, so the script finds its
                // elements in place.
                document.body.innerHTML = body;

                _messagePoint.SetUp(document.parentWindow, _clientSide);
                script = "(function() { try{ if (typeof CalmeMexApi === 'undefined' && document != null && document.body != null) { " + script + " } } catch(e) { console.log(e); window.bhoMessagePoint.sendMessageToBho(\"LogJavascriptException\", e.message+e.name, null); };})()";
                RunScriptOnDocument(document, script, true);

            }
            catch (COMException e)
            {
                if (e.HResult == -2147352319) /*$$NOTE$$ Happens if the script failed to execute due to a syntax error */
                {
                    _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " failed to run the loginlist script at " + documentUrl + " due to a Javascript syntax error (HRESULT 0x80020101).");
                }
                else
                {
                    _clientSide.Log(LogLevel.Warn, e, "BHO " + BhoId + " COM exception, failed to run theloginlist script at " + documentUrl + ".");
                }
            }
            catch (Exception e)
            {
                _clientSide.Log(LogLevel.Info, e, "BHO " + BhoId + " failed to run the loginlist script at " + documentUrl + ".");
            }
            if (Marshal.IsComObject(document)) Marshal.ReleaseComObject(document);
        }

        private bool UrlIsCalmeMexControl(string locationUrl)
        {

            // Matches the marker text anywhere in the URL, case-sensitively; a null URL is never a
            // control.
            return locationUrl != null && locationUrl.Contains("javascript:calmemex");
        }

        /// <summary>
        /// Decides whether a URL belongs to the web app. Either its host matches a domain the
        /// server permits, or its authority equals that of the local Active Directory connector URI
        /// reported by the server. Both lookups are blocking pipe calls, made on every call.
        /// </summary>
        private bool UrlIsCalmeMexWebApp(string locationUrl)
        {
            var webAppDomains = _clientSide.Invoke<string, string>(nameof(ServerSide.GetPermittedBHODomains), "").Result;
            // An empty server answer falls back to a single built-in domain.
            if (string.IsNullOrEmpty(webAppDomains))
            {
                webAppDomains = "calmemex.com";
            }

            // The list is comma separated and entries are not trimmed. Each entry is regex-escaped
            // and joined with |, so a.com,b.org becomes a\.com|b\.org.
            webAppDomains = string.Join("|", webAppDomains.Split(',').Select(d => Regex.Escape(d)));
            var sb = new StringBuilder("^(https|http):\\/\\/([^\\/?#@]*\\.)?(");
            sb.Append(webAppDomains);
            sb.Append(")(:\\d+)?([\\/?#]|$)");

            var webAppDomainRegEx = new Regex(sb.ToString());
            if (webAppDomainRegEx.Match(locationUrl).Success)
            {
                return true;
            }
            // Only absolute URLs go on to the connector check; anything else is not the web app.
            if (!Uri.TryCreate(locationUrl, UriKind.Absolute, out var uri))
            {
                return false;
            }
            var adConnectorUri = _clientSide.Invoke<object, Uri>(nameof(ServerSide.GetLocalActiveDirectoryConnectorUri), null).Result;
            if (adConnectorUri != null && uri.Authority == adConnectorUri.Authority)
            {
                return true;
            }

            return false;
        }

        #endregion Internal methods

        #region Private methods

        /// <summary>
        /// Returns null when the COM property cannot be read; callers treat null as an unknown
        /// location.
        /// </summary>
        private static string GetHtmlDocumentUrl(HTMLDocument document)
        {
            string url = null;
            try
            {
                url = document.url;
            }
            catch { }
            return url;
        }

        /// <summary>
        /// Same pattern for the browser's location: null on any failure.
        /// </summary>
        private static string GetWebBrowserUrl(WebBrowser browser)
        {
            string url = null;
            try
            {
                url = browser.LocationURL;
            }
            catch { }
            return url;
        }

        /// <summary>
        /// Builds a depth-first list of the document and its frames' documents, recursing only into
        /// frames whose own URL passes CurrentLocationIsOfInterest. The first entry is always the
        /// document passed in.
        /// </summary>
        private List<HTMLDocument> GetDocumentsInFrameTree(HTMLDocument tree)
        {
            var documentsInFrameTree = new List<HTMLDocument>() { tree }; /*$$NOTE$$ Current document, so that one may run child frames that are html documents first if needed without a recursive function. */

            // These two GUIDs are the service and interface identifiers passed to QueryService to
            // obtain each frame as a WebBrowser object.
            Guid SID_SWebBrowserApp = typeof(IWebBrowserApp).GUID;/*$$NOTE$$ Guid of the interface defined in ExplorerIf.IDL */
            Guid CLSID_InternetExplorerClass = typeof(WebBrowser).GUID;
            FramesCollection documentFrames = null;
            try
            {
                 documentFrames = tree.frames;
            }
            catch {
                _clientSide.Log(LogLevel.Warn, "BHO " + BhoId + " failed to read frames from document.");                 
            }
            // If the frames cannot be read, only the starting document is returned.
            if (documentFrames == null) /*$$NOTE$$ No frames */
            {
                return documentsInFrameTree;
            }

            for (int index = 0; index < documentFrames.length; index++)
            {
                WebBrowser frame = null;/*$$NOTE$$ IE Service Provider instantiates the WebBrowser for our purposes */
                try
                {
                    // The frame index is boxed because item takes a ref object, and the frames
                    // collection is read again from tree for each item.
                    var item = (object)index;
                    (tree.frames.item(ref item) as Microsoft.VisualStudio.OLE.Interop.IServiceProvider)/*$$NOTE$$ It is necessary to query the frame's service provider to get the frame as a WebBrowser, because the document only exposes window.frames. */
                        .QueryService(ref SID_SWebBrowserApp, ref CLSID_InternetExplorerClass, out IntPtr ppvObject);

                    // QueryService hands back a raw interface pointer, which is wrapped here. A
                    // frame that yields no WebBrowser is logged and skipped.
                    frame = Marshal.GetObjectForIUnknown(ppvObject) as WebBrowser;
                }
                catch (Exception e)
                {
                    _clientSide.Log(LogLevel.Warn, e, "BHO " + BhoId + " failed to instantiate ServiceProvider for the document's frames.");
                }
                if (frame != null)
                {
                    HTMLDocument frameDocument = null;
                    try
                    {
                        if (frame.Document != null)
                        {
                            frameDocument = (HTMLDocument)frame.Document;
                        }
                    }
                    catch
                    {
                        _clientSide.Log(LogLevel.Warn, "BHO " + BhoId + " failed to cast WebBrowser into document.");
                    }
                    // The frame's WebBrowser wrapper is released once its document has been taken.
                    if (Marshal.IsComObject(frame)) Marshal.ReleaseComObject(frame);
                    // A frame whose document cannot be read stops the whole scan, so frames after
                    // it are left out of the result.
                    if (frameDocument == null) /*$$NOTE$$ Cannot guarante that the document is ready to take new script or that a cast to HTMLDocument was successful */
                    {
                        return documentsInFrameTree;
                    }
                    try
                    {
                        // Frames with no body or only blank markup are skipped. If reading the
                        // body throws, the frame is still considered.
                        if (frameDocument.body == null || (string.IsNullOrWhiteSpace(frameDocument.body.innerHTML)))
                        {
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        _clientSide.Log(LogLevel.Warn, e, "BHO " + BhoId + " failed to ready the document's body to check if it has any elements within.");
                    }


                    var documentUrl = GetHtmlDocumentUrl(frameDocument);
                    // The frame URL is compared with itself, so this only requires it to be
                    // non-blank and not start with about:, javascript: or file:.
                    if (CurrentLocationIsOfInterest(documentUrl, documentUrl))
                    {
                        // Recursion appends each accepted frame after the entries collected so
                        // far, followed by that frame's own descendants.
                        documentsInFrameTree.AddRange(GetDocumentsInFrameTree(frameDocument));/*$$NOTE$$ If a wanted url is in the domain of a frame, check the frame's child too if you're in control. */
                    }
                }
            }
            return documentsInFrameTree;
        }

        /// <summary>
        /// Returns true only when both URLs are non-blank, the browser URL starts with none of
        /// about:, javascript: or file: in any letter case, and the two strings are exactly equal.
        /// </summary>
        private static bool CurrentLocationIsOfInterest(string browserUrl, string documentUrl)
        {
            if (string.IsNullOrWhiteSpace(browserUrl) || string.IsNullOrWhiteSpace(documentUrl)) /*$$NOTE$$ Anything but the page we are at is either a redirect url or different url in a frame, be that an ad, plugin or another site. Such as doubleclick.net ad or Googles wrapper for their search engine */
            {
                return false;
            }
            var locationToLower = browserUrl.ToLowerInvariant();
            return !locationToLower.StartsWith("about:") && /* The webBrowserUrl may be about:blank when a document is loading or if there is no internet connection. */
                !locationToLower.StartsWith("javascript:") && !locationToLower.StartsWith("file:") && string.Equals(documentUrl, browserUrl);
        }

        /// <summary>
        /// Runs once per scheduled load: checks the pipe, skips blacklisted URLs, reports the host
        /// to the server and injects scripts. The lock keeps the first-load thread and timer
        /// threads from injecting at the same time.
        /// </summary>
        private void RunScript()
        {
            lock (_runScriptLock)
            {
                HTMLDocument document = null;
                try
                {
                    document = _webBrowser.Document;
                }
                catch
                {
                    return;
                }
                if (document == null)
                {
                    return;
                }
                // A pipe that is not ready after 5 s is rebuilt once; if it is still not ready,
                // nothing is injected.
                if (!_clientSide.WaitUntilReady(TimeSpan.FromSeconds(PipeTimeoutSeconds)))
                {
                    RecreateClientSideNamedPipe("at the final progress change");
                }
                if (_clientSide.Ready)
                {
                    var documentUrl = GetHtmlDocumentUrl(document);
                    var webBrowserUrl = GetWebBrowserUrl(_webBrowser);
                    // The blacklist check uses the document URL and blocks until the server
                    // answers.
                    if (_clientSide.Invoke<string, bool>(nameof(ServerSide.IsUrlBlacklisted), documentUrl).Result)
                    {
                        _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " is ignoring " + documentUrl + " because it is blacklisted.");
                        return;
                    }
                    // The top-level document is handled only when its URL equals the browser's
                    // location, so a page still reporting another address is left alone.
                    if (CurrentLocationIsOfInterest(webBrowserUrl, documentUrl))
                    {
                        try
                        {
                            if (Uri.TryCreate(documentUrl, UriKind.Absolute, out var url))
                            {
                                try
                                {
                                    // The authority (host and any non-default port) is reported
                                    // before injection. The call is waited on, so its reply
                                    // arrives before injection starts; failures are ignored.
                                    _clientSide.Invoke<BookmarkToExecuteArgument, object>(nameof(ServerSide.BookmarkToExecute), new BookmarkToExecuteArgument(url.Authority, BhoId)).Wait();
                                }
                                catch { }
                            }
                            // Any exception thrown in this block, not only one from the URL, is
                            // logged with the same message.
                            RunScriptsOnPage(document);
                        }
                        catch
                        {
                            _clientSide.Log(LogLevel.Info, "BHO " + BhoId + " failed to read the document's URL property.");
                        }
                    }
                    else
                    {
                        _clientSide.Log(LogLevel.Debug, "BHO " + BhoId + " is not interested in " + documentUrl + ".");
                    }
                    if (Marshal.IsComObject(document)) Marshal.ReleaseComObject(document);
                }
            }
        }

        /// <summary>
        /// Completion times in UTC per browser URL, used to estimate how often a page reports
        /// completion; guarded by _documentCompleteTimesLock.
        /// </summary>
        private readonly Dictionary<string, List<DateTime>> _documentCompleteTimes = new Dictionary<string, List<DateTime>>();
        /// <summary>
        /// Set only when the timer fires; OnProgressChange uses it to tell whether a timer run
        /// happened within the last RunScriptLatencyMaxMilliseconds.
        /// </summary>
        private DateTime _lastScriptRun = DateTime.MinValue;
        /// <summary>
        /// Guards creation of _timer and its disabling in OnQuit.
        /// </summary>
        private readonly object _timerLock = new object();
        /// <summary>
        /// Serializes RunScript so only one injection pass runs at a time.
        /// </summary>
        private readonly object _runScriptLock = new object();
        private readonly object _documentCompleteTimesLock = new object();

        /// <summary>
        /// as called off by the <see cref="DWebBrowserEvents2_Event.ProgressChange"/> event the parameter
        /// value of -1 is passed to indicate the page is fully loaded. This method keeps track of
        /// the page loading times to deduct the time between completed loads to be able to adjust
        /// the delay time on script running accordingly, i.e. if the page is quick to load delay
        /// less, if the page is slow to load delay more etc.
        /// </summary>
        private void OnProgressChange(int progress, int max)
        {
            // Only the progress value -1 does anything. The first completion runs RunScript at
            // once on a joined STA thread, then creates an idle timer; later completions re-arm
            // that timer instead of running directly.
            if (progress == -1)
            {
                var locationUrl = GetWebBrowserUrl(_webBrowser);
                // Without a browser location, nothing is recorded or run.
                if (string.IsNullOrEmpty(locationUrl))
                {
                    return;
                }
                if (_timer == null)
                {
                    var threadRunScript = new Thread((o) =>
                    {
                        RunScript();
                        return;
                    });
                    threadRunScript.SetApartmentState(ApartmentState.STA);
                    threadRunScript.Start();
                    // Join makes the browser event wait until the first injection pass has
                    // finished.
                    threadRunScript.Join();
                    lock (_timerLock)
                    {
                        // The timer is created with due time and period -1, so it stays idle until
                        // Change arms it. Each firing records the time and runs RunScript on its
                        // own joined STA thread.
                        _timer = new System.Threading.Timer((o) =>
                        {
                            _lastScriptRun = DateTime.UtcNow;

                            var threadTimerRunScript = new Thread((p) =>
                            {
                                RunScript();
                                return;
                            });
                            threadTimerRunScript.SetApartmentState(ApartmentState.STA);
                            threadTimerRunScript.Start();
                            threadTimerRunScript.Join();
                        }, null, -1, -1);
                    }
                    return;
                }

                var now = DateTime.UtcNow;
                var timeLimit = now.AddMinutes(-DocumentCompleteLimitMinutes);
                lock (_documentCompleteTimesLock)
                {
                    // Entries for other URLs are dropped only when all their times are older than
                    // one minute; the current URL's list is pruned below.
                    foreach (var key in _documentCompleteTimes
                       .Where(o => o.Key != locationUrl && o.Value.All(p => p < timeLimit)) /*$$NOTE$$ Clean outdated lists from other urls */
                       .Select(o => o.Key)
                       .ToList())
                    {
                        _documentCompleteTimes.Remove(key);
                    }
                    if (_documentCompleteTimes.TryGetValue(locationUrl, out var times))
                    {
                        // Times older than the limit are dropped. If more than 1000 remain, only
                        // the newest 1000 are kept: a surplus of 3 skips the 3 oldest.
                        times = times.Where(o => o > timeLimit).ToList();
                        var surplus = times.Count - (int)DocumentCompleteHistoryMaxItems;/*$$NOTE$$ Keep enough items to be memory efficient */
                        if (surplus > 0)
                        {
                            times = times.Skip(surplus).ToList();
                        }
                    }
                    else
                    {
                        times = new List<DateTime>();
                    }
                    _documentCompleteTimes[locationUrl] = times;
                    // The list is stored before the new time is added, so the dictionary holds the
                    // same list that now includes now.
                    times.Add(now);
                    // The adaptive delay applies only when this URL has at least two completions
                    // and the timer fired within the last 15000 ms. Otherwise the timer is armed
                    // with zero delay and fires right away.
                    if (times.Count > 1 && _lastScriptRun > now.AddMilliseconds(-RunScriptLatencyMaxMilliseconds))
                    {
                        // The mean gap is the span from the first to the last time divided by the
                        // number of gaps: times at 0, 200 and 400 ms give 400 / 2 = 200 ms.
                        var timeSpanBetween = TimeSpan.FromTicks((times.Last().Ticks - times.First().Ticks) / (times.Count - 1));/*$$NOTE$$ Get mean time between DocumentComplete events to base latency on */
                        // A mean gap under 1000 ms gives 1000 divided by the gap in milliseconds,
                        // capped at 15000. A 200 ms gap gives 5 ms, two completions in the same
                        // tick give the cap of 15000 ms, and a gap of 1000 ms or more gives zero.
                        var latency = TimeSpan.FromMilliseconds(timeSpanBetween < TimeSpan.FromMilliseconds(RunScriptLatencyMilliseconds) ? Math.Min(RunScriptLatencyMilliseconds / timeSpanBetween.TotalMilliseconds, RunScriptLatencyMaxMilliseconds) : 0);/*$$NOTE$$ Latency between 0 and 15 seconds depending on page load speed. */
                        // A period of -1 ms makes each arming fire only once.
                        _timer.Change(latency, TimeSpan.FromMilliseconds(-1));
                        return;
                    }
                    _timer.Change(TimeSpan.FromMilliseconds(0), TimeSpan.FromMilliseconds(-1));/*$$NOTE$$ DocumentComplete event launch triggers */
                }
            }
        }

        /// <summary>
        /// interface method ran on quit https://msdn.microsoft.com/en-us/library/aa752099(v=vs.85). for interface details
        /// </summary>
        private void OnQuit()
        {
            // Disables the timer so no further RunScript is scheduled. Then it stops the pipe
            // client for good on a separate STA thread, under the same lock
            // RecreateClientSideNamedPipe uses.
            lock (_timerLock)
            {
                _timer?.Change(-1, -1);
            }
            var threadStop = new Thread(() =>
            {
                lock (_clientSideLockObject)
                {
                    _clientSide.Stop();
                    _clientSideStopped = true; /*$$NOTE$$ Once named pipe client side has been released calling it is illegal */
                }
            });
            threadStop.SetApartmentState(ApartmentState.STA);
            threadStop.Start();
            threadStop.Join(); /*$$NOTE$$ Block till complete */
        }



        #endregion Private methods

        #region Interface implementations and constants and setting

        /// <summary>
        /// Returns the stored site through the requested interface. QueryInterface adds a reference
        /// that the caller owns, and the temporary IUnknown reference taken here is released.
        /// </summary>
        public void GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            var siteUnknown = Marshal.GetIUnknownForObject(_site);
            Marshal.QueryInterface(siteUnknown, ref riid, out ppvSite);
            Marshal.Release(siteUnknown);
        }

        /// <summary>
        /// Only the timer is disposed here; the pipe client is stopped in OnQuit.
        /// </summary>
        public void Dispose()
        {
            _timer?.Dispose();
        }

        #region BHO file interaction BHO_REGISTRY_KEY_NAME

        /// <summary>
        /// Registry path, under HKEY_LOCAL_MACHINE, where Internet Explorer lists browser helper
        /// objects by CLSID.
        /// </summary>
        public const string BHO_REGISTRY_KEY_NAME = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects";

        /// <summary>
        /// This function is called during the registration of the BHO so that it is not loaded into
        /// the Windows Explorer process but will be loaded into Internet Explorer. See https://blogs.msdn.microsoft.com/winsdk/2016/03/07/10-rules-for-writing-browser-helper-objects/ for more
        /// details
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterBHO(Type type)
        {
            // Writes under HKEY_LOCAL_MACHINE, so registration needs rights to write there. The
            // parent key is created when it is absent.
            var registryKey = Registry.LocalMachine.OpenSubKey(
                BHO_REGISTRY_KEY_NAME, true);

            if (registryKey == null)
            {
                registryKey = Registry.LocalMachine.CreateSubKey(BHO_REGISTRY_KEY_NAME);
            }

            // The B format gives the GUID in braces, which is how both the subkey and the CLSID
            // key are named.
            var guid = type.GUID.ToString("B");

            var ourKey = registryKey.OpenSubKey(guid);
            if (ourKey == null)
            {
                ourKey = registryKey.CreateSubKey(guid);
                // NoExplorer is written only when the subkey is newly created; an existing subkey
                // is left as it is.
                ourKey.SetValue("NoExplorer", 1, RegistryValueKind.DWord);
            }

            // The CLSID key must already exist, because OpenSubKey returns null for a missing key
            // and the next line would then throw. Its default value becomes the display name.
            var key = Registry.ClassesRoot.OpenSubKey($@"CLSID\{guid}", true);
            key.SetValue(string.Empty, "CalmeMex IE SSO Add-On");
            key.Close();

            registryKey.Close();
            ourKey.Close();
            CommandBarButton.RegisterCommandTarget(typeof(CommandBarButton));
        }

        /// <summary>
        /// Undoes the registration done by <see cref="RegisterBHO(Type)"/>. Runs when the assembly is
        /// unregistered, e.g. by Regasm.exe with the /u option.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterBHO(Type type)
        {
            // Removes this object's subkey from the list. Passing false makes a missing subkey a
            // no-op, and a missing parent key is skipped by the null check. The CLSID key itself
            // is not touched.
            var registryKey =
                Registry.LocalMachine.OpenSubKey(BHO_REGISTRY_KEY_NAME, true);

            var guid = type.GUID.ToString("B");

            registryKey?.DeleteSubKey(guid, false);
            CommandBarButton.UnregisterCommandTarget(typeof(CommandBarButton));
        }


        #endregion BHO file interaction BHO_REGISTRY_KEY_NAME

        /// <summary>
        /// Numerator and threshold of the delay formula in OnProgressChange.
        /// </summary>
        public const uint RunScriptLatencyMilliseconds = 1000;
        /// <summary>
        /// Caps that delay and sets the window in which a recent timer run enables it.
        /// </summary>
        public const uint RunScriptLatencyMaxMilliseconds = 15000;
        /// <summary>
        /// Age in minutes after which completion times are pruned.
        /// </summary>
        public const uint DocumentCompleteLimitMinutes = 1;
        /// <summary>
        /// Upper bound on the stored completion times per URL.
        /// </summary>
        public const uint DocumentCompleteHistoryMaxItems = 1000; /*$$NOTE$$ Memory space */

        private object _site;
        /// <summary>
        /// The browser whose document and location every pass reads.
        /// </summary>
        private WebBrowser _webBrowser;
        /// <summary>
        /// Created by the field initializer before the constructor body runs, and replaced by
        /// RecreateClientSideNamedPipe.
        /// </summary>
        private MethodsOverNamedPipe.ClientSide _clientSide = new MethodsOverNamedPipe.ClientSide(Definitions.PipeName, PipeTestTimeoutMilliseconds);
        private readonly object _clientSideLockObject = new object();
        /// <summary>
        /// Set once by OnQuit; afterwards RecreateClientSideNamedPipe does nothing.
        /// </summary>
        private bool _clientSideStopped;
        private bool _isConnected;
        /// <summary>
        /// Receives page messages through its MessageReceived event, is set up with each injected
        /// window and the pipe client, and queues frame-targeted replies via AddMessageResponse.
        /// </summary>
        private readonly BhoMessagePoint _messagePoint;
        /// <summary>
        /// Passed to each new pipe client; PipeTimeoutSeconds below is how long callers wait for
        /// readiness.
        /// </summary>
        public const uint PipeTestTimeoutMilliseconds = 1000u;
        public const uint PipeTimeoutSeconds = 5u;
        public string BhoId { get; private set; }
        /// <summary>
        /// Null until the first completed load; after that, a one-shot timer that each load
        /// re-arms.
        /// </summary>
        private System.Threading.Timer _timer;

        #endregion Interface implementations and constants and setting

        #region Style Resources

        /// <summary>
        /// Each of these properties reads its embedded resource anew on every access, and yields
        /// null when the resource is missing or unreadable.
        /// </summary>
        public string CombinedScript => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.ContentScript.CombinedScript.min.js");
        public string Stylesheet => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.content_core.style.css");
        public string BootstrapStylesheet => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.bootstrap.css");
        public string LoginListStylesheet => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.loginList.loginList.css");
        public string LoginListHtml => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.loginList.loginList.explorer.html");
        public string LoginListScript => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.ContentScript.LoginListScript.min.js");
        public string KeyComponentControlStylesheet => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.keyComponentControl.keyComponentControl.css");
        public string KeyComponentControlHtml => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.keyComponentControl.keyComponentControl.explorer.html");
        public string KeyComponentControlScript => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.ContentScript.KeyComponentControlScript.min.js");
        public string SavedCredentialsScript => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.ContentScript.SavedCredentialsScript.min.js");
        public string SavedCredentialsStylesheet => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.savedCredentials.savedCredentials.css");
        public string SavedCredentialsHtml => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.savedCredentials.savedCredentials.explorer.html");
        public string OverlayScript => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.ContentScript.OverlayScript.min.js");
        public string OverlayStylesheet => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.overlay.overlay.css");
        public string OverlayHtml => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.browserextensionscontentscript.web_accessible_resources.overlay.overlay.explorer.html");
        public string WebAppScript => LoadFileFromManifestResource("CalmeMex.IE.SsoBho.ContentScript.WebAppScript.min.js");

        /// <summary>
        /// Reads a manifest resource of this assembly as text. A missing resource name gives a null
        /// stream and so a null result, as does any exception.
        /// </summary>
        private string LoadFileFromManifestResource(string resourceName)
        {
            string script = null;
            try
            {
                var assembly = Assembly.GetExecutingAssembly();

                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream != null)
                    {
                        // StreamReader's default decoding is UTF-8 with byte-order-mark detection.
                        using (var sr = new StreamReader(stream))
                        {
                            script = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                script = null;
            }
            return script;
        }
        #endregion Style Resources
    }
}
