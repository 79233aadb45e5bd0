/*
 * Groups the identity and key material for a party: account, party and organisation identifiers,
 * session identifiers, and RSA keys. An instance is either built empty or filled in one call by
 * the full constructor. Most setters are protected, so only this class or a subclass can change
 * those values afterwards. EncryptionVersion and DecryptedOrganisationPrivateRsaKey have public
 * setters. The constructor never sets DecryptedOrganisationPrivateRsaKey, so it stays null until
 * assigned.
 */
namespace CalmeMex.BookmarksList
{
    public class IdentificationBundle
    {
        /// <summary>
        /// Leaves every property at its default, with null references, zero integers and a null
        /// UserSessionId, for a subclass or the public setters to fill.
        /// </summary>
        public IdentificationBundle()
        {
        }

        public IdentificationBundle(int accountId, byte[] encryptedRsaPrivateKey, int encryptionVersion,
            int organisationPartyId, string organisationRsaPublicKey, string organisationRsaPrivateKey,
            int partyId, string partyUsername, string sessionIdentifier, string systemUserIdentifier, int? userSessionId)
        {
            AccountId = accountId;
            EncryptedRsaPrivateKey = encryptedRsaPrivateKey;
            EncryptionVersion = encryptionVersion;
            OrganisationPartyId = organisationPartyId;
            OrganisationRsaPublicKey = organisationRsaPublicKey;
            OrganisationRsaPrivateKey = organisationRsaPrivateKey;
            PartyId = partyId;
            PartyUsername = partyUsername;
            SessionIdentifier = sessionIdentifier;
            SystemUserIdentifier = systemUserIdentifier;
            UserSessionId = userSessionId;
        }

        public int AccountId { get; protected set; }

        public byte[] EncryptedRsaPrivateKey { get; protected set; }

        public int EncryptionVersion { get; set; }

        public int OrganisationPartyId { get; protected set; }

        public string OrganisationRsaPublicKey { get; protected set; }

        public string OrganisationRsaPrivateKey { get; protected set; }

        public string DecryptedOrganisationPrivateRsaKey { get; set; }

        public int PartyId { get; protected set; }

        public string PartyUsername { get; protected set; }

        public string SessionIdentifier { get; protected set; }

        public string SystemUserIdentifier { get; protected set; }

        public int? UserSessionId { get; protected set; }
    }
}
