using System.Security;

namespace CalmeMex.Crypto
{
    public static class SecureStringExtensions
    {
        public static SecureString ConvertToSecureString(this string text)
        {
            if (text == null) return null;

            var secure = new SecureString();
            foreach (char c in text) secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }
}
