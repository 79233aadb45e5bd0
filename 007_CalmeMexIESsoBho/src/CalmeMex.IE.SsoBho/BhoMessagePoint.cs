/*
 * Exposes a COM object to Internet Explorer page script and relays messages between that script
 * and .NET code. SetUp attaches the object to a window as the property "bhoMessagePoint". Script
 * calls to SendMessageToBho are raised as MessageReceived events. Replies are queued per frame id
 * with AddMessageResponse, and script collects them with the poll methods.
 */
using CalmeMex.MethodsOverNamedPipe;
using mshtml;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;

namespace CalmeMex.IE.SsoBho
{
    [ComVisible(true), Guid("e18a0bab-07e2-4614-82e7-d6d4eb79f296")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IBhoMessagePoint))]
    public class BhoMessagePoint : IBhoMessagePoint
    {
        public event EventHandler<ContentApiMessageEvent> MessageReceived;
        /// <summary>
        /// Keyed by frame id, where a null id is stored under the empty string; each list keeps
        /// replies in the order they were added.
        /// </summary>
        public Dictionary<string, List<string>> MessageResponses { get; set; }
        public BhoMessagePoint()
        {
            MessageResponses = new Dictionary<string, List<string>>();
        }

        public void SetUp(IHTMLWindow2 window, ClientSide? clientSide)
        {
            dynamic tmpWindow = window;
            try
            {
                var document = (IExpando)tmpWindow;
                // Adds "bhoMessagePoint" to the window object through IExpando, so page script can
                // reach this instance by that name.
                var windowProperties = document.AddProperty("bhoMessagePoint");
                windowProperties.SetValue(document, this);
                if (Marshal.IsComObject(document)) Marshal.ReleaseComObject(document);
                if (Marshal.IsComObject(tmpWindow)) Marshal.ReleaseComObject(tmpWindow);
            }
            catch (Exception ex)
            {
                // When clientSide is null, a failure here is swallowed without logging.
                if (clientSide != null)
                    clientSide.Log(Common.LogLevel.Error, ex, "Error inserting BHO Message point.");
            }

        }

        public void AddMessageResponse(string? targetFrameUuid, string jsonEventArgs)
        {
            targetFrameUuid = targetFrameUuid ?? string.Empty;
            if (MessageResponses.TryGetValue(targetFrameUuid, out List<string> messages))
            {
                messages.Add(jsonEventArgs);
            }
            else
            {
                MessageResponses.Add(targetFrameUuid, new List<string> { jsonEventArgs });
            }
        }

        public void SendMessageToBho(string messageName, string? jsonData, string? targetFrameUuid, string? sendingFrameUuid)
        {
            ContentApiMessageEvent contentApiMessageEvent = new ContentApiMessageEvent(messageName, jsonData, targetFrameUuid, sendingFrameUuid);
            // The event is invoked directly, so a handler must be subscribed before script calls
            // this.
            MessageReceived(this, contentApiMessageEvent);
        }

        public string PollNextMessageResponseFromBho(string? sendingFrameUuid)
        {
            // Returns the dictionary's own list, so removing from it dequeues the stored reply.
            var messages = PollMessageResponseFromBho(sendingFrameUuid);
            if (messages.Count > 0)
            {
                var m = messages[0];
                messages.Remove(m);
                return m;
            }

            // Returns null when no replies are queued for that frame.
            return null;
        }

        public List<string> PollMessageResponseFromBho(string? sendingFrameUuid)
        {
            if (MessageResponses.TryGetValue(sendingFrameUuid ?? string.Empty, out List<string> messages))
            {
                return messages;
            }
            else
            {
                // This empty list is not stored, so polling an unknown frame adds no dictionary
                // entry.
                return new List<string>();
            }
        }
    }
}
