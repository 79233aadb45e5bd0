using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;

namespace CalmeMex.Model.Common.WebClient
{
    /// <summary>
    /// Signs each request whose parameters ask for HMAC: the Authorization header
    /// "MIMEVEL-2-HMAC-256 {SystemUserIdentifier}:{signature}:{nonce}:{timestamp}" carries the HMAC-SHA256 of the system user identifier,
    /// method, lower-cased and URL-encoded URI, timestamp, nonce and the base64 MD5 of the body, keyed by the request's signing key
    /// (HmacSigningKey of a unified request, else the session identifier)
    /// </summary>
    public class HmacDelegatingHandler : DelegatingHandler
    {
        public const string AuthenticationScheme = "MIMEVEL-2-HMAC-256";

        private readonly RequestMessageBaseParameters _parameters;

        public HmacDelegatingHandler(RequestMessageBaseParameters parameters)
        {
            _parameters = parameters;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            byte[] signingKey = _parameters != null && _parameters.UseHMAC ? SigningKey(_parameters) : null;
            if (signingKey != null)
            {
                string contentHash = string.Empty;
                if (request.Content != null)
                {
                    using (var md5 = MD5.Create())
                        contentHash = Convert.ToBase64String(md5.ComputeHash(await request.Content.ReadAsByteArrayAsync().ConfigureAwait(false)));
                }

                string timestamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
                string nonce = Guid.NewGuid().ToString("N");
                string uri = WebUtility.UrlEncode(request.RequestUri.AbsoluteUri.ToLowerInvariant());
                string signatureData = $"{_parameters.SystemUserIdentifier}{request.Method.Method}{uri}{timestamp}{nonce}{contentHash}";

                using (var hmac = new HMACSHA256(signingKey))
                {
                    string signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signatureData)));
                    request.Headers.Authorization = new AuthenticationHeaderValue(AuthenticationScheme,
                        $"{_parameters.SystemUserIdentifier}:{signature}:{nonce}:{timestamp}");
                }
            }

            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        private static byte[] SigningKey(RequestMessageBaseParameters parameters)
        {
            var unified = parameters as UnifiedRequestMessageBaseParameters;
            if (!string.IsNullOrEmpty(unified?.HmacSigningKey))
            {
                return unified.HmacSigningKeyType == HmacSigningKeyType.RawBinaryDataFromBase64
                    ? Convert.FromBase64String(unified.HmacSigningKey)
                    : Encoding.UTF8.GetBytes(unified.HmacSigningKey);
            }
            return string.IsNullOrEmpty(parameters.SessionIdentifier) ? null : Encoding.UTF8.GetBytes(parameters.SessionIdentifier);
        }
    }
}
