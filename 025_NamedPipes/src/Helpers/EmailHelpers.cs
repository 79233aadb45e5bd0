/*
 * Checks a string against one precompiled email address pattern.
 */
using System.Text.RegularExpressions;

namespace CalmeMex.Desktop.Service.Helpers
{
	public static class EmailHelpers
	{
		/// <summary>
		/// The local part is dot-separated atoms or a quoted string; the domain is a bracketed
		/// dotted quad or labels ending in two or more letters.
		/// </summary>
		static readonly Regex validEmailRegex = new Regex(@"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$", RegexOptions.Compiled);

		public static bool IsValidEmailAddress(string value)
		{
			return validEmailRegex.IsMatch(value);
		}
	}
}
