/*
 * Pairs a private and a public key as PEM strings, the type that GenerateRsaKeyPair returns.
 */
namespace CalmeMex.BookmarksList
{
    public struct RsaKeyPair
    {
        public string PrivateKeyPem { get; set; }
        public string PublicKeyPem { get; set; }
    }
}
