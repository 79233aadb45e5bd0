/*
 * Holds an integration key, secret key and API hostname that round-trip through JSON: ToString
 * writes them, FromString reads them back, and IsValid requires both keys to be non-blank and the
 * hostname to form an absolute https URI.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    using System;
    using Newtonsoft.Json;

    public class SerialisedData
    {
        public string IntegrationKey { get; set; }

        public string SecretKey { get; set; }

        public string ApiHostname { get; set; }

        [JsonIgnore]
        public Uri Uri
        {
            get
            {
                // The URI is built from ApiHostname alone and is null when that text doesn't form
                // a valid absolute URI, which makes IsValid false.
                return Uri.TryCreate($"https://{ApiHostname}", UriKind.Absolute, out var value) ? value : null;
            }
        }

        public SerialisedData()
        {
        }

        public SerialisedData(string integrationKey, string secretKey, string apiHostname)
        {
            this.IntegrationKey = integrationKey;
            this.SecretKey = secretKey;
            this.ApiHostname = apiHostname;
        }

        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(this.IntegrationKey)
                && !string.IsNullOrWhiteSpace(this.SecretKey)
                && this.Uri != null;
        }

        public static SerialisedData FromString(string serialised)
        {
            // Any exception from deserialising is swallowed and returned as null, so callers must
            // check for null before using the result.
            try
            {
                return JsonConvert.DeserializeObject<SerialisedData>(serialised);
            }
            catch
            {
                return null;
            }
        }

        public override string ToString()
        {
            // Uri is marked JsonIgnore, so the JSON holds only the two keys and the hostname.
            return JsonConvert.SerializeObject(this);
        }
    }
}
