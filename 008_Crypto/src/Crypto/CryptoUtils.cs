using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CalmeMex.Crypto
{
    public static class CryptoUtils
    {
        public static byte[] HexStringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        public static string ByteArrayToHexString(byte[] barray)
        {
            char[] c = new char[barray.Length * 2];
            byte b;
            for (int i = 0; i < barray.Length; ++i)
            {
                b = ((byte)(barray[i] >> 4));
                c[i * 2] = (char)(b > 9 ? b + 0x37 : b + 0x30);
                b = ((byte)(barray[i] & 0xF));
                c[i * 2 + 1] = (char)(b > 9 ? b + 0x37 : b + 0x30);
            }
            return new string(c);
        }

        /// <summary>
        /// Compute the SHA1 hash of the supplied base64 string and return the SHA1 hash to base64 string.  SHA1 hashing of binary data
        /// </summary>
        [Obsolete("Don't use SHA1 hashing.  Use the HashToBase64Sha256 version instead")]
        public static string HashToBase64Sha1(string base64ToHash)
        {
            byte[] bytesToHash = Convert.FromBase64String(base64ToHash);

            using (var sha1 = new SHA1Managed())
            {
                var hashedBytes = sha1.ComputeHash(bytesToHash);
                return Convert.ToBase64String(hashedBytes);
            }
        }


        /// <summary>
        /// Compute the SHA256 hash of the supplied base64 string and return the SHA256 hash to base64 string.  SHA256 hashing of binary data
        /// </summary>
        public static string HashToBase64Sha256(string base64ToHash)
        {
            byte[] bytesToHash = Convert.FromBase64String(base64ToHash);

            using (var sha = new SHA256Managed())
            {
                var hashedBytes = sha.ComputeHash(bytesToHash);
                return Convert.ToBase64String(hashedBytes);
            }
        }

        /// <summary>
        /// The signature a client adds to its user messaging hub connection: HMAC-SHA256 of the system user identifier, keyed by the session identifier that only the client and server know
        /// </summary>
        public static string GenerateSignalRAuthenticationSignature(string systemUserIdentifier, string sessionIdentifier)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(sessionIdentifier ?? string.Empty)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(systemUserIdentifier ?? string.Empty)));
            }
        }

        public static string GenerateShortValidationCode()
        {
            var result = (int)(RandomHelper.Get32BitRandomNumber() % 1000000);
            return result.ToString("D6");
        }
    }
}
