/*
 * Login settings for one account and service. All derived properties scan
 * AccountAuthenticationConfigurations with the type checks on each entry, so they are worked out
 * again on every read and never stored. The constructor starts the list empty; if a caller later
 * sets it to null, every derived getter throws, because the LINQ calls reject a null source.
 */
using CalmeMex.Model.Common.V3Api.Authentication;
using System.Collections.Generic;
using System.Linq;

namespace CalmeMex.Model.Common.Models
{
    public class AdminAccountLoginSettingsModel
    {
        public int AccountId { get; set; }
        public int ServiceId { get; set; }

        

        /// <summary>
        /// useful for not-breaking client code
        /// </summary>
        public bool ContainsPassPhraseOption
        {
            get
            {
                // Any stops at the first entry whose IsPassPhrase is true; an empty list gives
                // false.
                return AccountAuthenticationConfigurations.Any(p => p.IsPassPhrase);
            }
        }
        public AdminAccountAuthenticationConfigurationModel PassPhraseAuthentication
        {
            get
            {
                // Returns the first pass-phrase entry in list order, or null when there is none;
                // later duplicates are ignored.
                return AccountAuthenticationConfigurations.FirstOrDefault(p => p.IsPassPhrase);
            }
        }


        /// <summary>
        /// useful for not-breaking client code
        /// </summary>
        public bool ContainsGoogleAuthenticator
        {
            get
            {
                return AccountAuthenticationConfigurations.Any(p => p.IsGoogleAuthenticator);
            }
        }
        public AdminAccountAuthenticationConfigurationModel GoogleAuthentication
        {
            get
            {
                return AccountAuthenticationConfigurations.FirstOrDefault(p => p.IsGoogleAuthenticator);
            }
        }


        /// <summary>
        /// shows that there ARE additional authentication configurations, useful for e.g. iOS client
        /// </summary>
        public bool ContainsAdditionalConfigurations
        {
            // True when any entry is not pass phrase, so entries of any other type id count too.
            // For example, types [100, 101] give true, [100] gives false, and an empty list gives
            // false.
            get { return AccountAuthenticationConfigurations.Any(p => !p.IsPassPhrase); }
        }

        /// <summary>
        /// Source list for every derived property above; order matters for the FirstOrDefault
        /// lookups.
        /// </summary>
        public List<AdminAccountAuthenticationConfigurationModel> AccountAuthenticationConfigurations { get; set; }

        public AdminAccountLoginSettingsModel()
        {
            AccountAuthenticationConfigurations = new List<AdminAccountAuthenticationConfigurationModel>();
        }

        public int UpdatedByPartyId { get; set; }
    }
}
