/*
 * Serializable caption-and-message notification whose constructor sets Type to Information, which
 * is also the enum's zero value.
 */
using System;

namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
	[Serializable]
	public class UserNotificationBody
	{
		public UserNotificationBody()
		{
			Type = NotificationType.Information;
		}
	    
		public string Caption { get; set; }
		public string Message { get; set; }
		public NotificationType Type { get; set; }
	}
}
