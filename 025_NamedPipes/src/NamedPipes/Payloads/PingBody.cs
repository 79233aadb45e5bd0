/*
 * Ping payload; CanPingClients sends it with IsRequest set to true.
 */
using System;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
	[Serializable]
	public class PingBody
	{
		public bool IsRequest { get; set; }
	}
}
