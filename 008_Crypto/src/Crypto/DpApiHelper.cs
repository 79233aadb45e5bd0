using System;
using System.Security.Cryptography;
using System.Text;

namespace CalmeMex.Crypto
{
    /// <summary>
    ///  DPAPI allows us to securely encrypt and store data without the hassle of writing our own key exchange or security algorithm code. 
    /// Data encrypted with the CurrentUser flag is encrypted using the logged on Windows user’s credentials. 
    /// Encrypting data with the LocalMachine flag means any local user who is smart enough can decrypt the protected data. 
    /// Remote users will also need to be authenticated on the local machine to successfully decrypt the protected data. 
    /// Security can also be tightened further by additionally encrypting using system-wide entropy. 
    /// </summary>
    public static class DpApiHelper
    {


        public static string EncryptLocalMachine(string plainText, string optionalEntropyBase64)
        {
            return Encrypt(plainText, optionalEntropyBase64, forCurrentUser: false);
        }

        public static string EncryptCurrentUser(string plainText, string optionalEntropyBase64)
        {
            return Encrypt(plainText, optionalEntropyBase64, forCurrentUser: true);
        }

        private static string Encrypt(string plainText, string optionalEntropyBase64, bool forCurrentUser)
        {
            if (plainText == null) return null;

            return Convert.ToBase64String(
                ProtectedData.Protect(
                    Encoding.Unicode.GetBytes(plainText),
                    optionalEntropyBase64 == null ? null : Convert.FromBase64String(optionalEntropyBase64),
                forCurrentUser ? DataProtectionScope.CurrentUser : DataProtectionScope.LocalMachine));
        }

        public static string DecryptLocalMachine(string encryptedData, string optionalEntropyBase64)
        {
            return Decrypt(encryptedData, optionalEntropyBase64, false);
        }

        public static string DecryptCurrentUser(string encryptedData, string optionalEntropyBase64)
        {
            return Decrypt(encryptedData, optionalEntropyBase64, true);
        }


        private static string Decrypt(string encryptedData, string optionalEntropyBase64, bool forCurrentUser)
        {
            if (string.IsNullOrEmpty(encryptedData)) return string.Empty;

            try
            {
                byte[] protectedData = Convert.FromBase64String(encryptedData);
                byte[] optionalEntropy = optionalEntropyBase64 == null ? null : Convert.FromBase64String(optionalEntropyBase64);
                DataProtectionScope scope = forCurrentUser ? DataProtectionScope.CurrentUser : DataProtectionScope.LocalMachine;
                byte[] plainText = ProtectedData.Unprotect(protectedData, optionalEntropy, scope);
                return Encoding.Unicode.GetString(plainText);
            }
            catch
            {
                return string.Empty;
            }
        }

    }
}
