/*
 * Notification severity; Error takes the next value after Information, which is 1.
 */
namespace CalmeMex.Desktop.Service.NamedPipes.Payloads
{
	public enum NotificationType
	{
		Information = 0,
		Error
	}
}
