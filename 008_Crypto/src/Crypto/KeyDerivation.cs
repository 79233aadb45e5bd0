using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CalmeMex.Crypto
{
    /// <summary>
    /// Derives AES keys and IVs from pass phrases, hashes pass phrases for the server, and makes and checks random keys and passwords
    /// </summary>
    public static class KeyDerivation
    {
        private const int Pbkdf2Iterations = 300;
        private const int AesKeyAndIvLength = 32 + 16;

        private const string UppercaseCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string LowercaseCharacters = "abcdefghijklmnopqrstuvwxyz";
        private const string NumericCharacters = "0123456789";
        private const string DefaultSpecialCharacters = "!@#$%^&*()-_=+[]{};:,.<>?";

        /// <summary>
        /// The 32 byte AES key followed by the 16 byte IV, each block the MD5 digest of the block before, the pass phrase and the salt (OpenSSL's EVP_BytesToKey)
        /// </summary>
        [Obsolete("Use DerivePBKDF2KeyAndIV for new work")]
        public static byte[] DeriveMd5KeyAndIV(string passphrase, byte[] salt)
        {
            byte[] passphraseAndSalt = Encoding.UTF8.GetBytes(passphrase).Concat(salt ?? new byte[0]).ToArray();
            var keyAndIv = new List<byte>();
            byte[] block = new byte[0];

            using (var md5 = MD5.Create())
            {
                while (keyAndIv.Count < AesKeyAndIvLength)
                {
                    block = md5.ComputeHash(block.Concat(passphraseAndSalt).ToArray());
                    keyAndIv.AddRange(block);
                }
            }
            return keyAndIv.Take(AesKeyAndIvLength).ToArray();
        }

        /// <summary>
        /// The 32 byte AES key followed by the 16 byte IV, derived with PBKDF2
        /// </summary>
        public static byte[] DerivePBKDF2KeyAndIV(string passphrase, byte[] salt)
        {
            return GenerateKey(passphrase, salt, AesKeyAndIvLength, Pbkdf2Iterations);
        }

        public static byte[] GenerateKey(string password, byte[] salt, int keyLength, int iterations)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
            {
                return pbkdf2.GetBytes(keyLength);
            }
        }

        /// <summary>
        /// The hash of the pass phrase that the server keeps, so that the pass phrase itself never leaves the client
        /// </summary>
        public static string DoClientHashingOfPassPhrase(string passPhrase, string saltBase64)
        {
            return Convert.ToBase64String(GenerateKey(passPhrase, Convert.FromBase64String(saltBase64), 32, Pbkdf2Iterations));
        }

        public static string GenerateRandomKey(int length, bool includeSpecialCharacters = false)
        {
            return GenerateRandomKey(length, true, true, true, includeSpecialCharacters, null);
        }

        /// <summary>
        /// A random password of the given length that holds at least one character of each required kind
        /// </summary>
        public static string GenerateRandomKey(int length, bool requireUppercase, bool requireLowercase, bool requireNumeric, bool requireSpecial, string permittedSpecialCharacters)
        {
            var characterSets = new List<string>();
            if (requireUppercase) characterSets.Add(UppercaseCharacters);
            if (requireLowercase) characterSets.Add(LowercaseCharacters);
            if (requireNumeric) characterSets.Add(NumericCharacters);
            if (requireSpecial) characterSets.Add(SpecialCharacters(permittedSpecialCharacters));
            if (characterSets.Count == 0) characterSets.Add(UppercaseCharacters + LowercaseCharacters + NumericCharacters);

            if (length < characterSets.Count)
                throw new ArgumentException($"A key of {length} characters cannot hold the {characterSets.Count} kinds of character required");

            string allCharacters = string.Concat(characterSets);
            var key = new char[length];
            for (int i = 0; i < length; i++)
            {
                string characters = i < characterSets.Count ? characterSets[i] : allCharacters;
                key[i] = characters[(int)(RandomHelper.Get32BitRandomNumber() % (uint)characters.Length)];
            }

            // shuffle so the required characters do not always lead
            for (int i = length - 1; i > 0; i--)
            {
                int j = (int)(RandomHelper.Get32BitRandomNumber() % (uint)(i + 1));
                char swap = key[i];
                key[i] = key[j];
                key[j] = swap;
            }
            return new string(key);
        }

        public static bool KeyMeetsPolicy(string key, int maximumLength, bool requireUppercase, bool requireLowercase, bool requireNumeric, bool requireSpecial, string permittedSpecialCharacters)
        {
            if (string.IsNullOrEmpty(key) || key.Length > maximumLength) return false;

            string specialCharacters = SpecialCharacters(permittedSpecialCharacters);
            if (requireUppercase && !key.Any(c => UppercaseCharacters.IndexOf(c) >= 0)) return false;
            if (requireLowercase && !key.Any(c => LowercaseCharacters.IndexOf(c) >= 0)) return false;
            if (requireNumeric && !key.Any(c => NumericCharacters.IndexOf(c) >= 0)) return false;
            if (requireSpecial && !key.Any(c => specialCharacters.IndexOf(c) >= 0)) return false;

            string permittedCharacters = UppercaseCharacters + LowercaseCharacters + NumericCharacters + specialCharacters;
            return key.All(c => permittedCharacters.IndexOf(c) >= 0);
        }

        private static string SpecialCharacters(string permittedSpecialCharacters)
        {
            return string.IsNullOrEmpty(permittedSpecialCharacters) ? DefaultSpecialCharacters : permittedSpecialCharacters;
        }
    }
}
