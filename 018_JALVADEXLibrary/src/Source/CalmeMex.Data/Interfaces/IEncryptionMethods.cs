/*
 * Declares encryption operations: deriving a key from a password and salt, string encryption with
 * a password or a raw key, PEM-keyed byte encryption, byte array filling and key pair generation.
 */
namespace CalmeMex.Data
{
    public interface IEncryptionMethods
    {
        byte[] GenerateKey(string password, byte[] salt);
        byte[] Encrypt(string plainText, string password, byte[] salt);
        byte[] Encrypt(string plainText, byte[] aesKey);
        string Decrypt(byte[] encryptedText, string password, byte[] salt);
        string Decrypt(byte[] encryptedText, byte[] aesKey);
        byte[] Decrypt(byte[] encryptedText, string privateKeyPem);
        byte[] Encrypt(byte[] plainText, string publicKeyPem);
        byte[] CreateAndFillByteArray(int byteCount);
        // Generates an RSA key pair
        RsaKeyPair GenerateRsaKeyPair(int keySize);
    }
}
