using System;

namespace CalmeMex.Desktop.Service.NamedPipes
{
	/// <summary>
	/// What goes over the named pipe between the service and its clients; a reply carries the MessageId of the message it answers.
	/// </summary>
	[Serializable]
	public class MessageEnvelope
	{
		public MessageEnvelope()
		{
			MessageId = Guid.NewGuid();
			MsgType = GetType().Name;
		}

		public Guid MessageId { get; set; }

		/// <summary>The name of the body's type</summary>
		public string MsgType { get; set; }
	}

	[Serializable]
	public class MessageEnvelope<T> : MessageEnvelope
	{
		public MessageEnvelope()
		{
			MsgType = typeof(T).Name;
		}

		public T Body { get; set; }
	}
}
