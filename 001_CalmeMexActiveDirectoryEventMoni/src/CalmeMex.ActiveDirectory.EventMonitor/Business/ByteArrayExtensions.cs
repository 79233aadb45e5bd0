/*
 * Extension helpers that turn raw bytes into strings: UTF-8 text, the string form of a SID, or
 * lowercase hex.
 */
using System;
using System.Security.Principal;
using System.Text;

namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    public static class ByteArrayExtensions
    {
        public static string ConvertByteArrayToString(this byte[] array)
        {
            return Encoding.UTF8.GetString(array);
        }

        public static string ConvertSidByteArrayToString(this object byteArrayAsObject)
        {
            // The parameter is object so it can take an attribute value of unknown type; anything
            // that is not a byte[], null included, ends in the ArgumentException.
            var sidByteArray = byteArrayAsObject as byte[];
            if (sidByteArray != null)
            {
                // The SID is read starting at offset 0 of the array.
                var sid1 = new SecurityIdentifier(sidByteArray, 0);
                return sid1.Value;
            }
            throw new ArgumentException("Specified object is not a byte[]", nameof(byteArrayAsObject));
        }

        public static string ToOctetString(this byte[] array)
        {
            var sb = new StringBuilder();
            foreach (var b in array)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
