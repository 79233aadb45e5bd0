/*
 * Encrypts strings to AES-256 CBC ciphertext with PKCS7 padding and decrypts them back. There are
 * three families of methods, and they differ only in where the 32-byte key and 16-byte IV come
 * from: an MD5-based derivation from password and salt, a PBKDF2 derivation from password and
 * salt, or a caller-supplied 48-byte array. Each family has a private factory that builds a
 * configured AesCryptoServiceProvider. The Encrypt methods push UTF-8 bytes through a write-mode
 * CryptoStream into a MemoryStream, and the Decrypt methods read them back through a read-mode
 * CryptoStream and a StreamReader. Text must be decrypted by the same family, with the same
 * password and salt or the same 48 bytes, that encrypted it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CalmeMex.Crypto
{
    /// <summary>
    /// Convenience methods for AES 256 bit CBC with PKCS7 padding
    /// </summary>
    public static class AesHelper
    {
        //===================================================================================================
        // old methods using MD5 digest

        #region old methods using MD5 digest

        /// <summary>
        /// Encrypt text using the supplied password and salt.  Uses AES 256 bit CBC with PKCS7 padding.  The cipher's key and IV are created using MD5 digest
        /// </summary>
        [Obsolete("Use the PBKDF2 methods for new work")]
        public static string EncryptToBase64Md5(string plainText, string password, byte[] salt)
        {
            // Base64 wrapper around EncryptMd5, and DecryptMd5(string, ...) accepts this output
            // directly.
            return Convert.ToBase64String(EncryptMd5(plainText, password, salt));
        }


        /// <summary>
        /// Encrypt text using the supplied password and salt.  Uses AES 256 bit CBC with PKCS7 padding.  The cipher's key and IV are created using MD5 digest
        /// </summary>
        [Obsolete("Use the PBKDF2 methods for new work")]
        public static byte[] EncryptMd5(string plainText, string password, byte[] salt)
        {
            // The provider is disposed when this using ends, which is after the ciphertext has
            // already been copied out.
            using (var aes = GetAes256Md5Provider(password, salt))
            {
                // UTF-8 here pairs with the StreamReader in DecryptMd5, which reads UTF-8 by
                // default, so text round-trips unchanged.
                byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                ICryptoTransform encryptor = aes.CreateEncryptor();

                using (var encryptedStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                        // FlushFinalBlock writes the last block with PKCS7 padding, and without it
                        // the final block would be missing from the MemoryStream. Output is always
                        // a multiple of 16 bytes: a 5-byte text gives 16 bytes, and a 16-byte text
                        // gives 32 because a whole padding block is appended.
                        cryptoStream.FlushFinalBlock();
                        // ToArray is taken inside the CryptoStream's using, after the final block
                        // is flushed and before the streams are disposed.
                        return encryptedStream.ToArray();
                    }
                }
            }
        }


        /// <summary>
        /// Decrypt text using the supplied password and salt.  Uses AES 256 bit CBC with PKCS7 padding.  The cipher's key and IV are created using MD5 digest
        /// </summary>
        [Obsolete("Use the PBKDF2 methods for new work")]
        public static string DecryptMd5(string base64EncryptedText, string password, byte[] salt)
        {
            // Input must be Base64 as produced by EncryptToBase64Md5, otherwise
            // Convert.FromBase64String throws FormatException.
            return DecryptMd5(Convert.FromBase64String(base64EncryptedText), password, salt);
        }


        /// <summary>
        /// Decrypt text using the supplied password and salt.  Uses AES 256 bit CBC with PKCS7 padding.  The cipher's key and IV are created using MD5 digest
        /// </summary>
        [Obsolete("Use the PBKDF2 methods for new work")]
        public static string DecryptMd5(byte[] encryptedText, string password, byte[] salt)
        {
            using (var aes = GetAes256Md5Provider(password, salt))
            {
                ICryptoTransform decryptor = aes.CreateDecryptor();

                // The whole array is treated as ciphertext, so for CBC its length must be a
                // multiple of 16.
                using (var encryptedStream = new MemoryStream(encryptedText, 0, encryptedText.Length))
                using (var cryptoStream = new CryptoStream(encryptedStream, decryptor, CryptoStreamMode.Read))
                {
                    var sr = new StreamReader(cryptoStream);
                    // ReadToEnd pulls every block through the decryptor and strips the PKCS7
                    // padding at the end. A wrong password or salt usually surfaces here as a
                    // CryptographicException from the padding check rather than as wrong text.
                    return sr.ReadToEnd();
                }
            }
        }

        [Obsolete("Use GetAes256Pbkdf2Provider for new work")]
        static AesCryptoServiceProvider GetAes256Md5Provider(string passphrase, byte[] salt)
        {
            // Block size 128 and key size 256 match the 16-byte IV and 32-byte key assigned below.
            // All three factories use these same settings, so their outputs differ only in key
            // material.
            var aes = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 256,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };

            // The result must hold at least 48 bytes, or the Take and Skip below hand a short
            // array to Key or IV.
            byte[] keyAndIv = KeyDerivation.DeriveMd5KeyAndIV(passphrase, salt);

            aes.Key = keyAndIv.Take(32).ToArray(); // first 32 byte are the aes key
            aes.IV = keyAndIv.Skip(32).Take(16).ToArray(); // next 16 bytes are the IV

            return aes;
        }
        #endregion


        //===================================================================================================
        // new, current methods using PBKDF2 to derive aes key and iv

        #region new, current methods using PBKDF2 to derive aes key and iv

        public static string EncryptToBase64(string plainText, string password, byte[] salt)
        {
            // Base64 form of Encrypt, which Decrypt(string, string, byte[]) reverses.
            return Convert.ToBase64String(Encrypt(plainText, password, salt));
        }

        public static byte[] Encrypt(string plainText, string password, byte[] salt)
        {
            // Same pipeline as EncryptMd5 but with PBKDF2 key material, so MD5 and PBKDF2
            // ciphertexts cannot be decrypted by each other's methods.
            using (var aes = GetAes256Pbkdf2Provider(password, salt))
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                ICryptoTransform encryptor = aes.CreateEncryptor();

                using (var encryptedStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        return encryptedStream.ToArray();
                    }
                }
            }
        }

        public static string Decrypt(string base64EncryptedText, string password, byte[] salt)
        {
            // Input must be Base64 text, such as the output of EncryptToBase64(string, string,
            // byte[]).
            return Decrypt(Convert.FromBase64String(base64EncryptedText), password, salt);
        }

        public static string Decrypt(byte[] encryptedText, string password, byte[] salt)
        {
            using (var aes = GetAes256Pbkdf2Provider(password, salt))
            {
                ICryptoTransform decryptor = aes.CreateDecryptor();

                using (var encryptedStream = new MemoryStream(encryptedText, 0, encryptedText.Length))
                using (var cryptoStream = new CryptoStream(encryptedStream, decryptor, CryptoStreamMode.Read))
                {
                    var sr = new StreamReader(cryptoStream);
                    // The StreamReader decodes UTF-8, matching the encoding Encrypt applied to the
                    // plaintext.
                    return sr.ReadToEnd();
                }
            }
        }

        static AesCryptoServiceProvider GetAes256Pbkdf2Provider(string passphrase, byte[] salt)
        {
            var aes = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 256,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };

            // This derivation call is the only line that differs from GetAes256Md5Provider.
            byte[] keyAndIv = KeyDerivation.DerivePBKDF2KeyAndIV(passphrase, salt);


            aes.Key = keyAndIv.Take(32).ToArray(); // first 32 byte are the aes key
            aes.IV = keyAndIv.Skip(32).Take(16).ToArray(); // next 16 bytes are the IV

            return aes;
        }

        //--------------------------------------------------------------

        public static byte[] GenerateRandomAes256KeyAndIV()
        {
            // 48 bytes is a 32-byte key plus a 16-byte IV, exactly the length
            // GetAes256ProviderFromAesKey requires, so the array can be passed straight to
            // Encrypt(string, byte[]).
            return RandomHelper.CreateAndFillByteArray(48);
        }

        public static string GenerateRandomAes256KeyAndIvBase64()
        {
            var keyAndIv = RandomHelper.CreateAndFillByteArray(48);
            // 48 bytes encode to 64 Base64 characters with no padding, and this string suits
            // EncryptToBase64(string, string) and DecryptFromBase64.
            return Convert.ToBase64String(keyAndIv);
        }

        #endregion


        //===================================================================================================
        // new, current methods using key and iv directly

        #region new, current methods using key and iv directly

        public static byte[] Encrypt(string plainText, byte[] aesKey)
        {
            // The caller's array supplies key and IV directly, with no password or salt involved.
            using (var aes = GetAes256ProviderFromAesKey(aesKey))
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                ICryptoTransform encryptor = aes.CreateEncryptor();

                using (var encryptedStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        return encryptedStream.ToArray();
                    }
                }
            }
        }

        public static string EncryptToBase64(string plainText, byte[] aesKey)
        {
            return Convert.ToBase64String(Encrypt(plainText, aesKey));
        }

        public static string EncryptToBase64(string plainText, string aesKeyBase64)
        {
            // The decoded key must be 48 bytes, or GetAes256ProviderFromAesKey throws
            // ArgumentException.
            return Convert.ToBase64String(Encrypt(plainText, Convert.FromBase64String(aesKeyBase64)));
        }

        public static string DecryptFromBase64(string encryptedTextBase64, string aesKeyBase64)
        {
            // Reverses EncryptToBase64(string, string): both arguments are Base64, and the key
            // must decode to the same 48 bytes.
            return Decrypt(Convert.FromBase64String(encryptedTextBase64), Convert.FromBase64String(aesKeyBase64));
        }

        public static string Decrypt(byte[] encryptedText, byte[] aesKey)
        {
            using (var aes = GetAes256ProviderFromAesKey(aesKey))
            {
                ICryptoTransform decryptor = aes.CreateDecryptor();

                using (var encryptedStream = new MemoryStream(encryptedText, 0, encryptedText.Length))
                using (var cryptoStream = new CryptoStream(encryptedStream, decryptor, CryptoStreamMode.Read))
                {
                    var sr = new StreamReader(cryptoStream);
                    return sr.ReadToEnd();
                }
            }
        }



        private static AesCryptoServiceProvider GetAes256ProviderFromAesKey(byte[] aesKey)
        {
            // Checked up front because a wrong length would otherwise give Take and Skip a
            // truncated key or IV; for example, 40 bytes would leave an 8-byte IV.
            if (aesKey.Length != 48)
            {
                throw new ArgumentException("aesKey must be 48 bytes");
            }

            var aes = new AesCryptoServiceProvider
            {
                BlockSize = 128,
                KeySize = 256,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };

            // Bytes 0 to 31 become the key and bytes 32 to 47 the IV, the same layout the
            // derivation factories split from their output.
            aes.Key = aesKey.Take(32).ToArray();
            aes.IV = aesKey.Skip(32).Take(16).ToArray();

            return aes;
        }



        #endregion

    }
}
