/*
 * Sends batches of application syslog messages to a configured server over TCP or UDP, converting
 * each into an RFC 5424 message stamped with this machine's name and the process name and id.
 * Settings are fixed at construction. Each WriteLogs call creates a new sender, sends with it,
 * disposes it and returns success as a bool, logging a warning only when the sender cannot be
 * created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Comet.AgentEnd;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.Models;
using SyslogNet.Client;
using SyslogNet.Client.Serialization;
using SyslogNet.Client.Transport;
using Facility = CalmeMex.Logging.Facility;
using Severity = CalmeMex.Logging.Severity;
using TransportType = CalmeMex.Logging.TransportType;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    public class SyslogResponder : CalmeMex.ActiveDirectory.Comet.AgentEnd.ISyslogEndpoint, CalmeMex.ActiveDirectory.Comet.EitherEnd.ISyslogEndpoint
    {
        #region Static fields

        /// <summary>
        /// Bounds how long creating the sender may take, for UDP as well as TCP.
        /// </summary>
        private const int TcpTimeoutSeconds = 5;
        private static readonly string _processIdString;
        private static readonly string _processName;
        /// <summary>
        /// Default logger, replaced when the constructor receives a non-null one.
        /// </summary>
        private readonly ILogger _logger = new EnhancedDesktopLogger();

        #endregion

        #region Static initializers

        static SyslogResponder()
        {
            // The Process object is disposed at once; only its id and name are kept, shared by all
            // instances.
            using (var currentProcess = Process.GetCurrentProcess())
            {
                _processIdString = currentProcess.Id.ToString();
                _processName = currentProcess.ProcessName;
            }
        }

        #endregion

        #region Instance fields

        private readonly ISyslogMessageSerializer _serialiser = new SyslogRfc5424MessageSerializer();
        private readonly bool _syslogEnabled;
        private readonly string _syslogHost;
        private readonly int _syslogPort;
        private readonly TransportType _syslogTransportType;
        private readonly Facility _facility;
        private readonly Severity _severity;

        #endregion

        #region Public methods

        public SyslogResponder(bool syslogEnabled, string syslogHost, int syslogPort, TransportType syslogTransportType, Facility facility, Severity severity, ILogger logger = null)
        {
            if (logger != null) _logger = logger;
            _syslogEnabled = syslogEnabled;
            _syslogHost = syslogHost;
            _syslogPort = syslogPort;
            _syslogTransportType = syslogTransportType;
            _facility = facility;
            _severity = severity;
        }

        public bool SyslogEnabled()
        {
            return _syslogEnabled;
        }

        public async Task<bool> WriteLogs(List<CalmeMex.Model.Common.Models.SyslogMessage> messages)
        {
            // One timestamp is used for the whole batch, so every message in a call carries the
            // same time.
            var offsetNow = DateTimeOffset.Now;

            var result = false;
            ISyslogMessageSender sender = null;
            try
            {
                // Sender creation runs on the thread pool under the timeout. Any exception from it
                // or from TimeoutAfter is caught below and logged, and the call returns false
                // without sending anything.
                await Task.Run(() =>
                {
                    sender = _syslogTransportType == TransportType.Tcp
                        ? new SyslogTcpSender(_syslogHost, _syslogPort) { messageTransfer = MessageTransfer.NonTransparentFraming }
                        : (ISyslogMessageSender)new SyslogUdpSender(_syslogHost, _syslogPort);
                })
                .TimeoutAfter(TimeSpan.FromSeconds(TcpTimeoutSeconds))
                .ConfigureAwait(false);
            }
            catch
            {
                _logger.Warn("Unable to connect to the Syslog server.");
                return result;
            }

            if (_syslogTransportType == TransportType.Tcp)
            {
                try
                {
                    // The whole batch goes in one call. Select is lazy, so a conversion error such
                    // as a null Type or Content is raised inside Send and leaves the result false.
                    sender.Send(messages.Select(o => ConvertForClient(o, offsetNow)), _serialiser);
                    result = true;
                }
                catch
                {
                    
                }
            }
            else
            {
                // Starts true and turns false if any send throws, but the loop still tries the
                // remaining messages. With three messages and the second failing, all three sends
                // are tried and the call returns false.
                result = true;
                // Multi-message batches pause 10 ms before each datagram, blocking the current
                // thread.
                var sleep = messages.Count > 1 ? 10 : 0;
                foreach (var message in messages)
                {
                    try
                    {
                        System.Threading.Thread.Sleep(sleep);
                        sender.Send(ConvertForClient(message, offsetNow), _serialiser);
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }

            sender.Dispose();

            return result;
        }

        /// <summary>
        /// A message's own Severity wins when set; otherwise the configured default applies. Type
        /// and Content are trimmed, so neither may be null.
        /// </summary>
        private SyslogNet.Client.SyslogMessage ConvertForClient(CalmeMex.Model.Common.Models.SyslogMessage message, DateTimeOffset offsetNow)
        {
            return new SyslogNet.Client.SyslogMessage(
                    dateTimeOffset: offsetNow,
                    facility: _facility,
                    severity: message.Severity ?? _severity,
                    hostName: Environment.MachineName,
                    appName: _processName,
                    procId: _processIdString,
                    msgId: message.Type.Trim(),
                    message: message.Content.Trim());

        }

        #endregion
    }
}
