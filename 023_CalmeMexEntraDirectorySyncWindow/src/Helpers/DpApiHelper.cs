/*
 * Wraps Windows DPAPI (ProtectedData) to turn strings into base-64 ciphertext and back, under
 * either the machine scope or the current user's scope. The four public methods only choose the
 * scope flag and pass through to one private Encrypt and one private Decrypt. Both use UTF-16 text
 * and optional base-64 entropy, so a value must be decrypted with the same scope and entropy it
 * was encrypted with.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers
{
    public static class DpApiHelper
    {
        public static string EncryptLocalMachine(string plainText, string optionalEntropyBase64)
        {
            return Encrypt(plainText, optionalEntropyBase64, false);
        }

        public static string EncryptCurrentUser(string plainText, string optionalEntropyBase64)
        {
            return Encrypt(plainText, optionalEntropyBase64, true);
        }

        public static string DecryptLocalMachine(string encryptedData, string optionalEntropyBase64)
        {
            return Decrypt(encryptedData, optionalEntropyBase64, false);
        }

        public static string DecryptCurrentUser(string encryptedData, string optionalEntropyBase64)
        {
            return Decrypt(encryptedData, optionalEntropyBase64, true);
        }

        /// <summary>
        /// Null text gives null rather than ciphertext. An entropy string that is not valid base-64
        /// throws a FormatException here, since nothing is caught.
        /// </summary>
        private static string Encrypt(string plainText, string optionalEntropyBase64, bool forCurrentUser)
        {
            if (plainText == null) return null;

            // Encoding.Unicode is .NET's slightly ridiculous way of saying "UTF-16".
            var plainBytes = Encoding.Unicode.GetBytes(plainText);
            var entroptBytes = optionalEntropyBase64 == null ? null : Convert.FromBase64String(optionalEntropyBase64);
            var scope = forCurrentUser ? DataProtectionScope.CurrentUser : DataProtectionScope.LocalMachine;
            var encryptedData = ProtectedData.Protect(plainBytes, entroptBytes, scope);

            // convert to a base-64 string for easy storage.
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Any failure, such as bad base-64, different entropy or a different scope, is caught and
        /// returned as an empty string, the same result as empty input, so an empty result may mean
        /// either.
        /// </summary>
        private static string Decrypt(string encryptedData, string optionalEntropyBase64, bool forCurrentUser)
        {
            if (string.IsNullOrEmpty(encryptedData)) return string.Empty;
            try
            {
                var encryptedBytes = Convert.FromBase64String(encryptedData);
                var entropBytes = optionalEntropyBase64 == null ? null : Convert.FromBase64String(optionalEntropyBase64);
                var scope = forCurrentUser ? DataProtectionScope.CurrentUser : DataProtectionScope.LocalMachine;

                var plainBytes = ProtectedData.Unprotect(encryptedBytes, entropBytes, scope);
                return Encoding.Unicode.GetString(plainBytes);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
