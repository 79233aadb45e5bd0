/*
 * Joins a response's comment messages into one string of sentences, or returns an empty string
 * when there are none.
 */
using System.Text;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Common.Utilities
{
	public static class ApiBaseResponseExtension
	{
		public static string GetConcatenatedComments(this ApiBaseResponse response)
		{
			StringBuilder error = new StringBuilder(string.Empty);

			if (response.Comments != null)
			{
				foreach (string message in response.Comments)
				{
					// Trailing periods and semicolons are stripped and a single period added, so
					// "Saved." and "Saved;" both become "Saved.".
					error.Append(" " + message.TrimEnd('.', ';') + ".");
				}
			}

			return error.ToString().Trim();
		}
	}
}
