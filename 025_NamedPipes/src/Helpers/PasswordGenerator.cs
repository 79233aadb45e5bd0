/*
 * Thin wrappers that pass a PasswordPolicy's fields to KeyDerivation, one to generate a password
 * and one to check a given password.
 */
using CalmeMex.Crypto;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Desktop.Service.Helpers
{
	public static class PasswordGenerator
	{
		/// <summary>
		/// Both methods pass the same six policy values in the same order, MaximumNumberCharacters
		/// first, so generation and validation follow one rule set.
		/// </summary>
		public static string GeneratePassword(PasswordPolicy policy)
		{
			return KeyDerivation.GenerateRandomKey(policy.MaximumNumberCharacters,policy.RequireUppercaseAlphabetic,policy.RequireLowercaseAlphabetic,policy.RequireNumeric,policy.RequireSpecial,policy.PermittedSpecialCharacters);
		}

		public static bool ValidatePassword(string password, PasswordPolicy policy)
		{
			return KeyDerivation.KeyMeetsPolicy(password, policy.MaximumNumberCharacters, policy.RequireUppercaseAlphabetic, policy.RequireLowercaseAlphabetic, policy.RequireNumeric, policy.RequireSpecial, policy.PermittedSpecialCharacters);
		}
	}
}
