/*
 * Serializable pipe payload that carries a single CalmeMex.Logging.LogLevel value.
 */
using System;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
	[Serializable]
	public class LogLevelBody
	{
		public CalmeMex.Logging.LogLevel LogLevel { get; set; }
	}
}
