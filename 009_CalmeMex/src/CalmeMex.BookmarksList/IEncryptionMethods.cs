/*
 * Declares the encryption operations that callers depend on. Overloads encrypt or decrypt with a
 * raw key, with a password and salt, or with PEM key strings. The interface also creates byte
 * arrays and generates keys and key pairs. The text overloads take or return strings, while the
 * PEM overloads work on byte arrays.
 */
namespace CalmeMex.BookmarksList
{
    public interface IEncryptionMethods
    {
        byte[] CreateAndFillByteArray(int byteCount);
        string Decrypt(byte[] encryptedText, byte[] aesKey);
        string Decrypt(byte[] encryptedText, string password, byte[] salt);
        byte[] Decrypt(byte[] encryptedText, string privateKeyPem);
        byte[] Encrypt(string plainText, byte[] aesKey);
        byte[] Encrypt(byte[] plainText, string publicKeyPem);
        byte[] Encrypt(string plainText, string password, byte[] salt);
        byte[] GenerateKey(string password, byte[] salt);

        /// <summary>
        /// Returns both halves as PEM strings, the form taken by the PEM overloads of Encrypt and
        /// Decrypt.
        /// </summary>
        RsaKeyPair GenerateRsaKeyPair(int keySize);
    }
}
