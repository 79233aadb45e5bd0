using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace CalmeMex.Crypto
{
    public static class RandomHelper
    {
        /// <summary>
        /// Generates a strong, random 32 bit unsigned integer.
        /// </summary>
        public static uint Get32BitRandomNumber()
        {
            return BitConverter.ToUInt32(CreateAndFillByteArray(4), 0);
        }

        /// <summary>
        /// Generates a strong, random 64 bit unsigned integer.
        /// </summary>
        public static ulong Get64BitRandomNumber()
        {
            return BitConverter.ToUInt64(CreateAndFillByteArray(8), 0);
        }

        /// <summary>
        /// Create a byte array and populate it using a random number generation that is secure for encryption
        /// </summary>
        public static byte[] CreateAndFillByteArray(int byteCount)
        {
            byte[] result = new byte[byteCount];
            FillByteArray(result);
            return result;
        }

        public static void FillByteArray(byte[] buffer)
        {
            // This is NOT a Random Number Generator. It is a Cryptographically Secure Random Number Generator.
            // The difference between the two is that because an RNG is pseudo-random, if you had knowledge of the random number generator's start conditions, you might be able to approximate the sequence numbers.
            // A CSRNG has been examined and tested and is extremely difficult to approximate, unless you are really smart with statistics. 

            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
        }


        /// <summary>
        /// Generate three unique ints between one and maxValue, inclusive, in order
        /// </summary>
        public static List<int> GenerateThreeUniqueIntsInOrder(int maxValue)
        {
            if (maxValue < 3)
            {
                throw new ArgumentException("maxValue must be three or greater");
            }

            var data = new List<int>();
            var result = (int)((ulong)Get32BitRandomNumber() % (uint)maxValue) + 1;
            data.Add(result);

            result = (int)((ulong)Get32BitRandomNumber() % (uint)maxValue) + 1;
            while (data.Contains(result)) result = (int)((ulong)Get32BitRandomNumber() % (uint)maxValue) + 1;
            data.Add(result);

            result = (int)((ulong)Get32BitRandomNumber() % (uint)maxValue) + 1;
            while (data.Contains(result)) result = (int)((ulong)Get32BitRandomNumber() % (uint)maxValue) + 1;
            data.Add(result);

            return data.OrderBy(ks => ks).ToList();
        }


        public static string Create32BitsBase64Salt()
        {
            var bytes = CreateAndFillByteArray(16);
            return Convert.ToBase64String(bytes);
        }
    }
}
