/*
 * Decides, for each window that comes to the foreground, whether a running script or a desktop
 * bookmark should take charge of its process. HookManager_WinHookEvent drops every event except
 * foreground changes. It uses EventMayBePassedToScripts to prune exited processes and to register
 * the process in a static in-flight dictionary, so repeat events for that process are ignored. It
 * then offers the window to DslScriptController and, if no script takes it, to
 * TryToMatchBookmarkToOsLaunchedProcess. That method picks one OS-launchable bookmark, waits for
 * it to refresh if it is dirty, and passes it to StartTheBookmark, which starts a script bound to
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.DesktopDsl;
using CalmeMex.Windows.Native.EventHooks;
using CalmeMex.Windows.Native;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.DesktopAgent.SystrayApp.SystemMonitor
{
    public class HookedEventResponder
    {
        /// <summary>
        /// Static, so every responder instance shares one logger.
        /// </summary>
        static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
        /// <summary>
        /// Process id to process for foregrounded processes still being handled; static, so all
        /// instances share it, and every access locks on the dictionary itself.
        /// </summary>
        static Dictionary<int, Process> _inFlightProcesses = new Dictionary<int, Process>();

        /// <summary>
        /// Win32 call used after the update dialog to push our window and then the target
        /// application's window to the front.
        /// </summary>
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Runs the whole chain on whatever thread raises the hook event, so the dialogs and sleeps
        /// further down block that thread.
        /// </summary>
        public void HookManager_WinHookEvent(object sender, WinEventHookEventArgs e)
        {
            if (e.EventType != WinEventHookEventType.EVENT_SYSTEM_FOREGROUND)
            {
                return;
            }

            try
            {
                // Building the details can throw; the outer catch logs that at Debug level rather
                // than letting it escape the hook callback.
                var osEventDetails = new OsEventDetails(e);

                // Returns false for a null, exited or already in-flight process, and otherwise
                // registers it as in flight, so every later return path needs to remove it again.
                if (!EventMayBePassedToScripts(osEventDetails))
                {
                    return;
                }

                // Windows with no title still get a trace line, with only the executable path.
                if (string.IsNullOrWhiteSpace(osEventDetails.Process.MainWindowTitle))
                {
                    _logger.Trace($"Hook fired with path {osEventDetails.ProcessFilename}.");
                }
                else
                {
                    _logger.Trace($"Hook fired with name {osEventDetails.Process.MainWindowTitle} and path {osEventDetails.ProcessFilename}.");
                }

                // This is an easy one to miss: you can add an OS Launch template AFTER
                // you've already launched the application. Ignore this possibility at
                // your peril.
                if (DslScriptController.Current.NotifyNewForegroundWindow(osEventDetails))
                {
                    _logger.Info("Hook notification was consumed by existing script.");

                    // Cleared here so the next foreground event for this process is considered
                    // afresh.
                    lock (_inFlightProcesses)
                    {
                        _inFlightProcesses.Remove(osEventDetails.Process.Id);
                    }

                    return;
                }

                // Kept separate so a failure in bookmark matching still reaches the in-flight
                // removal below.
                try
                {
                    TryToMatchBookmarkToOsLaunchedProcess(osEventDetails);
                }
                catch
                {
                    // No need to log anything, this is all done by the logging with _logger, plus this will stop the Exception terminating the app
                }

                lock (_inFlightProcesses)
                {
                    // Removal happens whether or not a bookmark started, so bringing the same
                    // process forward again retries the match.
                    if (_inFlightProcesses.ContainsKey(osEventDetails.Process.Id))
                    {
                        _inFlightProcesses.Remove(osEventDetails.Process.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                // Swallowed after logging so an exception never propagates out of the hook
                // handler.
                _logger.Debug(ex, "Error processing win hook process.");
            }
        }

        /// <summary>
        /// Finds desktop bookmarks that match the process and starts at most one of them; when
        /// several distinct templates qualify, the user chooses.
        /// </summary>
        private void TryToMatchBookmarkToOsLaunchedProcess(OsEventDetails eventDetails)
        {
            // A null bookmark collection counts as empty.
            if ((GlobalState.Instance.Bookmarks?.Count??0) == 0)
            {
                _logger.Debug("No bookmarks available to attempt match to OS launched app.");
                return;
            }

            // A null result from DesktopBookmarks() compares unequal to false, so only an empty,
            // non-null sequence returns here.
            if (GlobalState.Instance.Bookmarks?.DesktopBookmarks()?.Any() == false)
            {
                _logger.Debug("No Desktop bookmarks available to attempt match to OS launched app.");
                return;
            }

            // Filter out the processes that don't match the MatchesFilennameIfSpecified and MatchesWindowNameIfSpecified rules. 

            var matchingBookmarks = new List<DesktopBookmarkModel>();
            try
            {
                var candidates = GlobalState.Instance.Bookmarks.DesktopBookmarks().CandidatesForProcess(eventDetails);
                if (candidates != null && candidates.Any())
                {
                    matchingBookmarks = candidates.ToList();
                }
            }
            catch (Exception ex)
            {
                // Access-denied failures are not logged; either way matchingBookmarks stays empty
                // and the method ends at the final Debug log.
                if (!ex.Message.Contains("Access is denied"))
                {
                    _logger.Debug(ex, "Something unexpected wrong with bookmarks collection.");
                }
            }

            if (matchingBookmarks.Any())
            {
                if (matchingBookmarks.Any(b => b.AllowOsLaunch))
                {
                    // We may have more than one OS-launchable bookmark. If we do, pop up the form for them to select the right one. 
                    int? selectedTemplateId = matchingBookmarks.First(b => b.AllowOsLaunch).DataSetInstanceTemplateId;
                    // The first OS-launchable match supplies the default template; if it has no
                    // template id, handling stops even when other matches have one.
                    _logger.Trace($"Default template ID {selectedTemplateId}.");
                    if (!selectedTemplateId.HasValue)
                    {
                        _logger.Error($"Bookmark DSIR {matchingBookmarks.First(b => b.AllowOsLaunch).DataSetInstanceRoleId} has a null template ID.");
                        return;
                    }

                    // Counts distinct template ids among OS-launchable matches. Templates 5 and 5
                    // give 1 and skip the dialog; 5 and 7 give 2 and show it.
                    if (matchingBookmarks.Where(p => p.AllowOsLaunch).Select(b => b.DataSetInstanceTemplateId).Distinct().Count() > 1)
                    {
                        // TEMPLATE SELECTOR GIVES US THE TEMPLATE ID...
                        using (var frmTemplateSelector = new DesktopTemplateSelectorForm(matchingBookmarks.Where(p => p.AllowOsLaunch).ToList()))
                        {
                            // Modal; a null ChosenTemplateId after it closes ends handling without
                            // starting anything.
                            frmTemplateSelector.ShowDialog();
                            selectedTemplateId = frmTemplateSelector.ChosenTemplateId;
                        }

                        if (!selectedTemplateId.HasValue)
                        {
                            return;
                        }

                        _logger.Trace($"User selected template ID {selectedTemplateId}.");
                    }

                    // Searches every match, not only OS-launchable ones; StartTheBookmark checks
                    // AllowOsLaunch again before starting.
                    var templateBookmark = matchingBookmarks.FirstOrDefault(s => s.DataSetInstanceTemplateId == selectedTemplateId);
                    if (templateBookmark == null)
                    {
                        _logger.Warn($"No bookmark found for template ID {selectedTemplateId}.");
                        return;
                    }

                    if (templateBookmark.Dirty)
                    {
                        _logger.Info($"Bookmark {templateBookmark.DataSetInstanceId} dirty during OS Launch. Updating early");
                        // Fire-and-forget; the loop below polls for the result instead of awaiting
                        // the task.
                        Task.Run(() => GlobalState.Instance.UpdateEvents.RaiseDataSetInstanceUpdatedOrRoleAddedEvent(templateBookmark.DataSetInstanceId));

                        // await an updated copy of it from the updated Bookmarks collection
                        // Really important this doesn't happen on the UI thread, or the async function
                        // calls that follow will never trigger and we'll be calling back into 
                        // ourselves to find out why the updates won't work.
                        var attempt = 0;
                        // Attempts 0 through 30 each sleep one second, so the wait lasts up to 31
                        // seconds before the timeout return.
                        while (templateBookmark.Dirty)
                        {
                            if (attempt > 30)
                            {
                                _logger.Error($"Update for bookmark: {templateBookmark.DataSetInstanceId} timed out. Exiting loop.");
                                return;
                            }
                            
                            Thread.Sleep(1000);

                            // Looked up again by DataSetInstanceId because the refreshed bookmark
                            // is read from the global collection; if no match is found, the old
                            // reference is kept and polled again.
                            var bm = GlobalState.Instance.Bookmarks.FirstOrDefault(b => b.DataSetInstanceId == templateBookmark.DataSetInstanceId) as DesktopBookmarkModel;
                            if (bm != null)
                            {
                                templateBookmark = bm;
                                _logger.Info($"Awaiting update response for {templateBookmark.DataSetInstanceId}");
                            }

                            attempt++;
                        }

                        // Modal, owned by the target application's main window; the script starts
                        // only after it closes.
                        ShowUpdateNotification(eventDetails, templateBookmark);

                        StartTheBookmark(templateBookmark, eventDetails);

                        // These steps below are to get us back on top. Sometimes the program will refuse
                        // to move to the front if something (like our bookmark update form) is left on top
                        // of it.
                        var thisProcess = Process.GetCurrentProcess();
                        if (thisProcess != null)
                        {
                            // Brings our own window forward first, then hands the foreground to
                            // the target window after a short pause, so a form left on top does
                            // not keep the target behind.
                            SetForegroundWindow(thisProcess.MainWindowHandle);
                        }

                        Thread.Sleep(100);
                        SetForegroundWindow(eventDetails.hApplicationWindow);

                        return;
                    }

                    // A bookmark that is not dirty skips the notification and the foreground
                    // shuffle.
                    StartTheBookmark(templateBookmark, eventDetails);
                    
                    return;
                }
                else
                {
                    _logger.Debug("No scripts support OS launching, so terminating.");
                    return;
                }
            }

            _logger.Debug($"No bookmarks found for process ID {eventDetails.ProcessId}.");
        }

        /// <summary>
        /// Prunes in-flight entries whose processes have exited, then accepts the event only if its
        /// process is alive and not already in flight, registering it as it accepts.
        /// </summary>
        private bool EventMayBePassedToScripts(OsEventDetails eventDetails)
        {
            try
            {
                lock (_inFlightProcesses)
                {
                    var deadProcessIds = new List<int>();

                    foreach (var process in _inFlightProcesses)
                    {
                        try
                        {
                            // HasExited can throw, for example when the process cannot be queried;
                            // such entries are treated as dead too.
                            if (process.Value.HasExited)
                            {
                                deadProcessIds.Add(process.Key);
                            }
                        }
                        catch
                        {
                            deadProcessIds.Add(process.Key);
                        }
                    }

                    // Removed in a second pass because changing the dictionary inside its own
                    // foreach would throw.
                    foreach (var deadProcessId in deadProcessIds)
                    {
                        _inFlightProcesses.Remove(deadProcessId);
                    }
                }
            }
            catch
            {
                // it's worth catching this to make sure that the second part of this
                // function doesn't fail if the process has exited after we've tried to
                // remove it.
            }

            if (eventDetails.Process == null)
            {
                _logger.Trace($"Null result trying to get process from window {eventDetails.hApplicationWindow}.");
                return false;
            }

            try
            {
                if (eventDetails.Process.HasExited)
                {
                    _logger.Trace($"Process from window {eventDetails.hApplicationWindow} has exited.");
                    return false;
                }

                lock (_inFlightProcesses)
                {
                    // A second foreground event for a process still being handled, for example
                    // while its template dialog is open, is dropped here.
                    if (_inFlightProcesses.ContainsKey(eventDetails.Process.Id))
                    {
                        return false;
                    }

                    _inFlightProcesses.Add(eventDetails.Process.Id, eventDetails.Process);
                }
            }
            catch (Exception)
            {
                // Any failure while querying the process rejects the event instead of passing it
                // on.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts a script for the bookmark with the event's process attached, as long as the
        /// bookmark allows OS launch; a bookmark locked for manual unlock is unlocked first.
        /// </summary>
        private void StartTheBookmark(DesktopBookmarkModel bm, OsEventDetails eventDetails)
        {
            if (bm == null)
            {
                _logger.Info($"Null bookmark supplied, not doing anything with it.");
                return;
            }

            if (bm.AllowOsLaunch)
            {
                _logger.Info($"Starting script for process ID {eventDetails.ProcessId} first matching DSI {bm.DataSetInstanceId}.");

                if (bm.LockedBy == BookmarkLockMethod.ByManualUnlock)
                {
                    // Returns the model to run, or null when the bookmark stays locked, in which
                    // case nothing starts.
                    var userSelectedTemplate = GlobalState.UnlockBookmark(bm);

                    if (userSelectedTemplate != null)
                    {
                        // ExecutingProcess ties the script to the process that came to the
                        // foreground, not a newly launched one.
                        BookmarkDslBroker.StartScript(new ExecutingDesktopBookmarkModel(userSelectedTemplate)
                        {
                            ExecutingProcess = eventDetails.Process
                        });
                    }
                    else
                    {
                        _logger.Trace($"User selected bookmark ID {bm.DataSetInstanceId} wasn't unlocked."); 
                    }
                }
                else
                {
                    BookmarkDslBroker.StartScript(new ExecutingDesktopBookmarkModel(bm)
                    {
                        ExecutingProcess = eventDetails.Process
                    });  
                }
            }
            else
            {
                _logger.Trace($"Script cannot be OS launched for process ID {eventDetails.ProcessId} first matching DSI {bm.DataSetInstanceId}.");
            }
        }

        /// <summary>
        /// Blocks until the user closes the update form.
        /// </summary>
        private void ShowUpdateNotification(OsEventDetails eventDetails, DesktopBookmarkModel templateBookmark)
        {
            var form = new BookmarkUpdateForm(templateBookmark.Title, eventDetails);
            form.Activate();

            // Wraps the target application's main window handle so it can act as the dialog's
            // owner.
            var windowBadge = new NativeWindow();
            windowBadge.AssignHandle(eventDetails.Process.MainWindowHandle);

            form.ShowDialog(windowBadge);
        }
    }
}
