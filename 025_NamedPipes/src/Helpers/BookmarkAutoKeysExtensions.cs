/*
 * Fills an auto-type script's {Username}, {Password} and {NewPassword} placeholders with a
 * bookmark's values, escaped for SendKeys. When the script contains {NewPassword}, it first
 * generates a new password from the template's policy and stores it on the bookmark.
 */
using CalmeMex.Model.Common.DesktopClient;

namespace CalmeMex.Desktop.Service.Helpers
{
	public static class BookmarkAutoKeysExtensions
	{
		public static string FormatForSendkeys(this DesktopBookmark bookmark)
		{
			return FormatForSendkeys(bookmark,bookmark.AutoTypeExpression);
		}

		public static string FormatForSendkeys(this DesktopBookmark bookmark, string autoTypeScript)
		{
			// The password is read before any regeneration, so {Password} still types the old
			// value while {NewPassword} types the one just written to bookmark.Password. Without
			// {NewPassword}, both resolve to the same text.
			string password=bookmark.Password;
			if(autoTypeScript.Contains("{NewPassword}")) // Generate a new password
			{
				if(bookmark.ApplicationTemplate.PasswordPolicy != null)
				{
					bookmark.Password=PasswordGenerator.GeneratePassword(bookmark.ApplicationTemplate.PasswordPolicy);
				}
				else
				{
					throw new System.InvalidOperationException("Application's template does not have a password policy.");
				}
			}
	        
			var userName=SendKeysHelper.PrepareStringForSendKeys(bookmark.UserName);
			var passWord=SendKeysHelper.PrepareStringForSendKeys(password);
			var newPassWord=SendKeysHelper.PrepareStringForSendKeys(bookmark.Password);

			return autoTypeScript
				.Replace("{Username}",userName)
				.Replace("{Password}",passWord)
				.Replace("{NewPassword}",newPassWord);
		}
	}
}
