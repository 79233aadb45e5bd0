/*
 * Encrypts and decrypts per-bookmark data with a bookmark key, which is itself stored encrypted on
 * the bookmark. The passphrase, party salt, Person AES key and chosen modes are static, so every
 * helper shares them. They must be set, for example through the three-argument constructor, before
 * a bookmark-bound helper is used. GetDecryptedBookmarkKey creates and encrypts a key when the
 * bookmark has none, then decrypts it through a static cache keyed by the encrypted text. Encrypt
 * and Decrypt use the bookmark's plain key with the party salt.
 */
using System;
using System.Collections.Generic;
using CalmeMex.Crypto;
using CalmeMex.Logging;

namespace CalmeMex.Model.Common.DesktopClient
{
    public class BookmarkEncryptionHelper
    {
        /// <summary>
        /// Counters for the decrypted-key cache; this class only increments them and never reads
        /// them.
        /// </summary>
        private static int CacheHits;
        private static int CacheRequests;
        private static readonly EnhancedDesktopLogger log = new EnhancedDesktopLogger();

        /// <summary>
        /// Maps encrypted bookmark key text to its decrypted form; it is shared across all
        /// instances and never cleared here.
        /// </summary>
        private static Dictionary<string,string> _bookmarkKeyCache = new Dictionary<string, string>();

        //These points enable swapping out the way content is encrypted when storing in memory vs. offline storage
        public static BookmarkEncryptionType EncryptUsing { get; set; }
        public static BookmarkEncryptionType DecryptUsing { get; set; }

        //Need either Passphrase or Person AES Key for both operations
        //For PassPhrase much of both are set in constructor
        private static string _passPhraseText;
        private static byte[] _partySalt;
        public static string PersonAesKeyBase64 { get; set; }
        public static string PassPhraseText
        {
            get
            {
                // An empty passphrase is refused here, so a PassPhrase operation fails before any
                // crypto call.
                if (string.IsNullOrEmpty(_passPhraseText))
                {
                    throw new ArgumentNullException("Encryption helper PassPhraseText is null or empty");
                }
                return _passPhraseText;
            }
            set { _passPhraseText = value; }
        }
        public static byte[] PartySaltByteArray
        {
            get
            {
                // Only an empty array is rejected, and the assigned array is returned as it is.
                if (_partySalt.Length == 0)
                {
                    throw new ArgumentNullException("Encryption helper Party Salt is empty");
                }
                return _partySalt;
            }
            set { _partySalt = value; }
        }

        private DesktopBookmark _bookmark = null;
        public DesktopBookmark Bookmark
        {
            get
            {
                if (_bookmark == null)
                {
                    throw new ArgumentNullException("Encryption helper bookmark is null");
                }
                return _bookmark;
            }
            set { _bookmark = value; }
        }

        public BookmarkEncryptionHelper()
        {
        }

        public string GetDecryptedBookmarkKey()
        {
            if (Bookmark == null)
            {
                throw new ArgumentNullException("Bookmark must be specified");
            }

            // A bookmark without a stored key gets a fresh random key, encrypted according to
            // EncryptUsing, so the cache lookup below has encrypted text to work from.
            if (string.IsNullOrEmpty(Bookmark.EncryptedBookmarkKey))
            {
                log.Info($"Generating new bookmark key for {Bookmark.Title}  (Id = {Bookmark.DataSetInstanceId})");
                Bookmark.BookmarkKey = KeyDerivation.GenerateRandomKey(48);
                //SetEncryptedBookmarkKey calls the BookmarkEncryptionHelper routine that uses the PassPhrase and PartySalt, or
                //the Person AES Key to encrypt the BookmarkKey
                SetEncryptedBookmarkKey(Bookmark.BookmarkKey);
            }

            CacheRequests++;

            string decryptedBookmarkKey;
            // A hit skips decryption entirely. A miss decrypts according to DecryptUsing and
            // stores the result, so a repeated encrypted key costs one decryption.
            if (!_bookmarkKeyCache.TryGetValue(Bookmark.EncryptedBookmarkKey, out decryptedBookmarkKey))
            {
                switch (DecryptUsing)
                {
                    case BookmarkEncryptionType.PassPhrase:
                        decryptedBookmarkKey = AesHelper.Decrypt(Bookmark.EncryptedBookmarkKey, PassPhraseText, PartySaltByteArray);
                        break;
                    case BookmarkEncryptionType.PersonAesKey:
                        decryptedBookmarkKey = AesHelper.DecryptFromBase64(Bookmark.EncryptedBookmarkKey, PersonAesKeyBase64);
                        break;
                    default:
                        log.Error($"Unsupported bookmark key decryption method: {DecryptUsing}");
                        break;
                };
                _bookmarkKeyCache.Add(Bookmark.EncryptedBookmarkKey, decryptedBookmarkKey);
            }
            else
            {
                CacheHits++;
            }
            return decryptedBookmarkKey;
        }

        /// <summary>
        /// Requires Bookmark to be set, since its getter throws otherwise. The chosen mode decides
        /// whether the passphrase with the party salt or the Person AES key encrypts the key.
        /// </summary>
        public void SetEncryptedBookmarkKey(string plainTextKey)
        {
            switch (EncryptUsing)
            {
                case BookmarkEncryptionType.PassPhrase:
                    Bookmark.EncryptedBookmarkKey = AesHelper.EncryptToBase64(plainTextKey, PassPhraseText, PartySaltByteArray);
                    break;
                case BookmarkEncryptionType.PersonAesKey:
                    Bookmark.EncryptedBookmarkKey = AesHelper.EncryptToBase64(plainTextKey, PersonAesKeyBase64);
                    break;
                default:
                    log.Error($"Unsupported bookmark key encryption method: {EncryptUsing}");
                    break;
            };
        }
        
        public BookmarkEncryptionHelper(DesktopBookmark bookmark)
        {
            Bookmark = bookmark;
        }

        /// <summary>
        /// Writes the static fields, so every other helper, including ones bound to a bookmark,
        /// sees these values afterwards.
        /// </summary>
        public BookmarkEncryptionHelper(string passPhraseText, byte[] partySalt, string personAesKey)
        {
            _passPhraseText = passPhraseText;
            _partySalt = partySalt;
            PersonAesKeyBase64 = personAesKey;
        }

        /// <summary>
        /// Null or empty input comes back unchanged. Otherwise the bookmark's plain key acts as the
        /// passphrase together with the party salt, so BookmarkKey must already hold a value.
        /// </summary>
        public string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }
            return AesHelper.EncryptToBase64(plainText, Bookmark.BookmarkKey, PartySaltByteArray);
        }

        public string Decrypt(string base64EncryptedText)
        {
            if (string.IsNullOrEmpty(base64EncryptedText))
            {
                return base64EncryptedText;
            }
            // Any decryption failure is logged and replaced with the marker text, so callers
            // receive that text instead of an exception.
            try
            {
                return AesHelper.Decrypt(base64EncryptedText, Bookmark.BookmarkKey, PartySaltByteArray);
            }
            catch (Exception ex)
            {
                log.Error($"Error decrypting bookmark data.  Value will be set to 'Couldn't decrypt'.  Error was {ex.Message}");
                return "Couldn't decrypt";
            }
        }
    }
}
