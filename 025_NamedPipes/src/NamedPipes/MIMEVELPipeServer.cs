/*
 * Hosts a named pipe server that exchanges MessageEnvelope objects with connected clients.
 * StartServer builds the server and subscribes four handlers: connect and disconnect events
 * maintain Clients and AnyClientConnected, and each incoming message is stored in
 * _receivedEnvelope and raised through ClientMessageReceived. Request/response works by pushing an
 * envelope to all clients, then polling that shared field until an envelope with the same
 * MessageId arrives or the timeout passes. StartServer must run before any send, because Server is
 * null until then; Dispose calls StopServer, which unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalmeMex.Desktop.Service.NamedPipes.Payloads;
using CalmeMex.Logging;
using NamedPipeWrapper;

namespace CalmeMex.Desktop.Service.NamedPipes
{
	public class MIMEVELPipeServer : IDisposable
	{
		#region Class variables and Constructors
		private NamedPipeServer<MessageEnvelope> Server;
		private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

		public bool AnyClientConnected { get; set; }
		public Dictionary<int, NamedPipeConnection<MessageEnvelope, MessageEnvelope>> Clients { get; set; }

		// Hook to pass on messages received from the client
		public EventHandler<MessageEnvelope> ClientMessageReceived;
		private readonly string _pipeName;
		public MIMEVELPipeServer(string PipeName)
		{
			Clients = new Dictionary<int, NamedPipeConnection<MessageEnvelope, MessageEnvelope>>();
			_pipeName = PipeName;
		}

		/// <summary>
		/// Written by the message event and read by the polling loop on another thread; volatile
		/// makes the loop see the latest write. It holds only the most recent message of any kind,
		/// so an unrelated message can overwrite an awaited reply.
		/// </summary>
		private volatile MessageEnvelope _receivedEnvelope; // Received message

		#endregion
		#region Server Connectivity Handling

		public void StartServer()
		{
			_logger.Trace($"In StartServer");
			try
			{
				// Construct the server
				Server = new NamedPipeServer<MessageEnvelope>(_pipeName);
				// Hook up server events
				Server.ClientConnected += Server_ClientConnected;
				Server.ClientDisconnected += Server_ClientDisconnected;
				Server.ClientMessage += Server_ClientMessage;
				Server.Error += Server_Error;

				// Start server
				_logger.Trace("Starting Named pipe Server");
				Server.Start();
				_logger.Trace("Started Named Pipe Server");
			}
			catch (Exception ex)
			{
				_logger.Info(ex,"ERROR in start named pipe server");
			}
		}

		public void StopServer()
		{
            // Returns at once if the server was never started or was already stopped, so a Dispose
            // after StopServer does nothing more.
            if (Server == null) return;

			Server.Stop();
			// Remove events
			Server.ClientConnected -= Server_ClientConnected;
			Server.ClientDisconnected -= Server_ClientDisconnected;
			Server.ClientMessage -= Server_ClientMessage;
			Server.Error -= Server_Error;
			Server = null;
		}
		#endregion
		#region SendToPipeClients

		public void SendToClients(MessageEnvelope envelope)
		{
			Server.PushMessage(envelope);

			_logger.Trace($"Sent message to client of type {envelope.MsgType} with id {envelope.MessageId}");
		}

		/// <summary>
		/// Send a message to a named pipe and wait for a response
		/// </summary>
        /// <param name="envelope"></param>
        /// <param name="timeout">timeout in milliseconds</param>
		public MessageEnvelope SendToClientsWithResponse(MessageEnvelope envelope, int timeout)
		{
            // The real envelope is sent only if a ping gets a reply within 500 ms; otherwise null
            // is returned and nothing is sent.
            if (!CanPingClients())
            {
                _logger.Info($"Server messenger could not contact client");
                return null;
            }

            return SendToClientsWithResponse(envelope, timeout, 250);
        }

        public bool CanPingClients()
        {
            // Is the client still listening?
            var pingMessage = new MessageEnvelope<PingBody>
            {
                Body = new PingBody { IsRequest = true }
            };

            // A reply with the ping's id that is not a MessageEnvelope<PingBody> becomes null
            // through the as cast and counts as no reply.
            var response = SendToClientsWithResponse(pingMessage, 500, 50) as MessageEnvelope<PingBody>;
            return (response != null);
        }

		private MessageEnvelope SendToClientsWithResponse(MessageEnvelope envelope, int timeout, int pollInterval)
		{
			// Cleared before sending so that a reply left over from an earlier call cannot end
			// this wait.
			_receivedEnvelope = null;

			// Send to message to clients
			SendToClients(envelope);

			// Wait for response
			if (false == Task.Run(() =>
			{
				Stopwatch timeoutTimer = new Stopwatch();
				timeoutTimer.Start();
				// For timeout 500 and pollInterval 50 this checks roughly ten times; a timeout of
				// -1 loops until the ids match, and Wait(-1) likewise waits without limit.
				while (_receivedEnvelope?.MessageId != envelope.MessageId
					   && ((timeout > -1 && timeoutTimer.ElapsedMilliseconds <= timeout) || timeout == -1))
				{
					Thread.Sleep(pollInterval);
				}
				timeoutTimer.Stop();
			}).Wait(timeout))
			{
				// Turns off WriteToSentryIo only for this warning, then restores the previous
				// setting.
				var originalValue = _logger.WriteToSentryIo;
				_logger.WriteToSentryIo = false;
				_logger.Warn("Did not receive a response for message sent to named pipe client");
				_logger.WriteToSentryIo = originalValue;
				return null;
			}
			else
			{
				_logger.Trace($"Received message with ID {_receivedEnvelope?.MessageId}");

				// The task can also end because the loop's own timeout ran out before Wait gave
				// up, so the id must be checked again here.
				if (_receivedEnvelope?.MessageId != envelope.MessageId)
				{
					var originalValue = _logger.WriteToSentryIo;
					_logger.WriteToSentryIo = false;
					_logger.Warn("Response received did not match waiting message ID");
					_logger.WriteToSentryIo = originalValue;

					return null;
				}
			}

			return _receivedEnvelope;
		}
		#endregion
		#region Server Events
		void Server_ClientDisconnected(NamedPipeConnection<MessageEnvelope, MessageEnvelope> connection)
		{
			if (Clients.ContainsKey(connection.Id))
				Clients.Remove(connection.Id);

			// Recomputed from the dictionary rather than set to false, since other clients may
			// still be connected.
			AnyClientConnected = Clients.Any();

			_logger.Trace($"NamedPipe client with id {connection.Id} disconnected - count of clients = {Clients.Count}");
		}

		void Server_ClientConnected(NamedPipeConnection<MessageEnvelope, MessageEnvelope> connection)
		{
			// Keyed by connection.Id; a connection that reuses an id replaces the earlier entry
			// instead of throwing on Add.
			if (Clients.ContainsKey(connection.Id))
				Clients[connection.Id] = connection;
			else
				Clients.Add(connection.Id, connection);

			AnyClientConnected = true;

			_logger.Trace($"NamedPipe client with id {connection.Id} connected - count of clients = {Clients.Count}");
		}

		void Server_ClientMessage(NamedPipeConnection<MessageEnvelope, MessageEnvelope> connection, MessageEnvelope envelope)
		{
			_logger.Trace($"Client message received of type {envelope.MsgType} with id {envelope.MessageId}");

			// Every client message is stored here, not only replies to a pending request.
			_receivedEnvelope = envelope;

			ClientMessageReceived?.Invoke(this, envelope);
		}

		void Server_Error(Exception exception)
		{
			_logger.Info(string.Format("SERVER: NamedPipes server error: {0}", exception.Message));
		}
		#endregion
		#region IDisposeable

		private bool disposedValue;

		protected virtual void Dispose(bool disposing)
		{
			// disposedValue makes repeated Dispose calls return without stopping the server again.
			if (!disposedValue)
			{
				if (disposing)
				{
					StopServer();
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
			Dispose(disposing: true);
		}
		#endregion
	}
}
