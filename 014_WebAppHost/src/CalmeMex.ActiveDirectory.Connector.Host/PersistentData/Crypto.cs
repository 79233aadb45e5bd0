/*
 * Wraps Windows DPAPI (ProtectedData) to encrypt and decrypt under the current user's account,
 * passing a fixed extra entropy array. The string overloads convert through UTF-8 and Base64 and
 * then call the byte overloads, so the output of Encrypt(string) is exactly what Decrypt(string)
 * expects.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public static class Crypto
    {
        //Add some additional entropy to make it more difficult to unencrypted by using extracted code
        private static readonly byte[] AdditionalEntropy = {
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00,
            0x00};

        public static byte[] Decrypt(byte[] encryptedBytes)
        {
            // CurrentUser scope means only the same Windows user account can unprotect the data.
            // The entropy must match the one given to Protect, or Unprotect throws
            // CryptographicException.
            return ProtectedData.Unprotect(encryptedBytes, AdditionalEntropy, DataProtectionScope.CurrentUser);
        }

        public static string Decrypt(string encryptedText)
        {
            //Get Pass
            if (string.IsNullOrEmpty(encryptedText))
            {
                // Null and empty pass through unchanged, so an unset value round-trips without
                // Base64 or DPAPI work. Any other input that is not valid Base64 makes
                // FromBase64String throw FormatException.
                return encryptedText;
            }

            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(encryptedText)));
        }


        public static byte[] Encrypt(byte[] plainBytes)
        {
            return ProtectedData.Protect(plainBytes, AdditionalEntropy, DataProtectionScope.CurrentUser);
        }

        public static string Encrypt(string plainText)
        {
            //Save Pass
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText)));
        }
    }
}
