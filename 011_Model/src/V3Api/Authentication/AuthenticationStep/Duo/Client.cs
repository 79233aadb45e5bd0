/*
 * Calls an HTTP API whose requests are signed with an integration key and a secret key. Each verb
 * method builds the URI from the configured scheme, host and port plus the request's own Path,
 * signs a canonical string with HMAC-SHA1, and sends it with Basic authorization. The instance
 * methods only forward the stored key pair to the static overloads. A non-empty response body is
 * deserialized from JSON into a ResponseContainer of the reply type. GET and DELETE carry
 * parameters in the query string, while POST sends them as a form body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class Client
    {
        /// <summary>
        /// Sent as the Accept header on every request; ContentType below is used only for the POST
        /// body.
        /// </summary>
        public const string Accept = "application/json";
        public const string ContentType = "application/x-www-form-urlencoded";

        /// <summary>
        /// Set once in the constructor and passed to the static overloads by the instance methods.
        /// </summary>
        private readonly Uri _authApiUri;
        private readonly string _integrationKey;
        private readonly string _secretKey;

        public Client(Uri authApiUri, string integrationKey, string secretKey)
        {
            _authApiUri = authApiUri;
            _integrationKey = integrationKey;
            _secretKey = secretKey;
        }

        /// <summary>
        /// Instance shorthand: forwards to the static overload with the stored URI and keys.
        /// </summary>
        public Task<ClientReply<U>> Delete<T, U>(T parameters) where T : IRequest
        {
            return Delete<T, U>(_authApiUri, _integrationKey, _secretKey, parameters);
        }

        public Task<ClientReply<U>> Get<T, U>(T parameters) where T : IRequest
        {
            return Get<T, U>(_authApiUri, _integrationKey, _secretKey, parameters);
        }

        public Task<ClientReply<U>> Post<T, U>(T parameters) where T : IRequest
        {
            return Post<T, U>(_authApiUri, _integrationKey, _secretKey, parameters);
        }

        /// <summary>
        /// Sends parameters as a query string and signs the method, host, path and that same query
        /// text. Returns the status wrapper, with a parsed body when one exists.
        /// </summary>
        public static async Task<ClientReply<U>> Delete<T, U>(Uri authApiUri, string integrationKey, string secretKey, T parameters) where T : IRequest
        {
            // prepare the authorisation request.
            var parameterString = parameters.ToString();
            // Only scheme, host and port come from authApiUri; any path on it is replaced by
            // parameters.Path, and the '?' is added only when the parameter string is non-empty.
            var uri = new UriBuilder(authApiUri.Scheme, authApiUri.Host, authApiUri.Port, parameters.Path,
                string.IsNullOrEmpty(parameterString) ? string.Empty : "?" + parameterString);

            // write the request.
            using (var httpClient = new HttpClient())
            {
                // One timestamp is both signed and sent in the Date header, so the two always
                // agree.
                var time = DateTime.UtcNow;
                using (var request = new HttpRequestMessage(HttpMethod.Delete, uri.Uri))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(Accept));
                    // The signature covers parameterString itself rather than text read back from
                    // the built URI.
                    request.Headers.Authorization = GetAuthorisationHeader(integrationKey,
                        GetAuthorisationSignatureHash(time, HttpMethod.Delete, uri.Uri, parameterString, secretKey));
                    request.Headers.Date = time;

                    // post and wait for the result.
                    using (var response = await httpClient.SendAsync(request))
                    {
                        var reply = new ClientReply<U>(response);
                        var content = await response.Content.ReadAsStringAsync();
                        // An empty body leaves ResponseContainer null, so callers must check it
                        // before reading the parsed result.
                        if (!string.IsNullOrEmpty(content))
                        {
                            reply.ResponseContainer = JsonConvert.DeserializeObject<ResponseContainer<U>>(content);
                        }
                        return reply;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as Delete with the GET verb: parameters go in the query string and are signed
        /// as text.
        /// </summary>
        public static async Task<ClientReply<U>> Get<T, U>(Uri authApiUri, string integrationKey, string secretKey, T parameters) where T : IRequest
        {
            // prepare the authorisation request.
            var parameterString = parameters.ToString();
            var uri = new UriBuilder(authApiUri.Scheme, authApiUri.Host, authApiUri.Port, parameters.Path,
                string.IsNullOrEmpty(parameterString) ? string.Empty : "?" + parameterString);

            // write the request.
            using (var httpClient = new HttpClient())
            {
                var time = DateTime.UtcNow;
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri.Uri))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(Accept));
                    request.Headers.Authorization = GetAuthorisationHeader(integrationKey,
                        GetAuthorisationSignatureHash(time, HttpMethod.Get, uri.Uri, parameterString, secretKey));
                    request.Headers.Date = time;

                    // post and wait for the result.
                    using (var response = await httpClient.SendAsync(request))
                    {
                        var reply = new ClientReply<U>(response);
                        var content = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(content))
                        {
                            reply.ResponseContainer = JsonConvert.DeserializeObject<ResponseContainer<U>>(content);
                        }
                        return reply;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Get and Delete, the parameters travel as a form-encoded body and the URI has no
        /// query. The raw body text is also kept alongside the parsed container.
        /// </summary>
        public static async Task<ClientReply<U>> Post<T, U>(Uri authApiUri, string integrationKey, string secretKey, T parameters) where T : IRequest
        {
            // prepare the authorisation request.
            var uri = new UriBuilder(authApiUri.Scheme, authApiUri.Host, authApiUri.Port, parameters.Path);

            // write the request.
            using (var httpClient = new HttpClient())
            {
                var parameterString = parameters.ToString();
                var time = DateTime.UtcNow;
                using (var request = new HttpRequestMessage(HttpMethod.Post, uri.Uri))
                {
                    // The signed parameter string and the body are the same text, encoded as
                    // ASCII.
                    request.Content = new StringContent(parameterString, Encoding.ASCII, ContentType);
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(Accept));
                    request.Headers.Authorization = GetAuthorisationHeader(integrationKey,
                        GetAuthorisationSignatureHash(time, HttpMethod.Post, uri.Uri, parameterString, secretKey));
                    request.Headers.Date = time;

                    // post and wait for the result.
                    using (var response = await httpClient.SendAsync(request))
                    {
                        var reply = new ClientReply<U>(response);
                        var content = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(content))
                        {
                            reply.ResponseContainer = JsonConvert.DeserializeObject<ResponseContainer<U>>(content);
                            // Stores the unparsed JSON next to the parsed container; only the POST
                            // path does this.
                            reply.ResponseContainer.ResponseContentRaw = content;
                        }
                        return reply;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the canonical text from the RFC 1123 date, upper-case method, lower-case host,
        /// path and parameters. These are joined by newlines, with none after the parameters.
        /// </summary>
        private static string GetAuthorisationSignatureHash(DateTime when, HttpMethod method, Uri uri, string parameters, string secretKey)
        {
            // prepare the signature generation string.
            var builder = new StringBuilder();
            // The 'r' format writes the date without converting it, so it is correct here only
            // because callers pass DateTime.UtcNow.
            builder.Append($"{when.ToString("r")}\n");
            builder.Append($"{method.Method.ToUpperInvariant()}\n");
            builder.Append($"{uri.Host.ToLowerInvariant()}\n");
            builder.Append($"{uri.AbsolutePath}\n");
            builder.Append($"{parameters}");

            // calculate the HMAC-SHA1 signature.
            var key = Encoding.ASCII.GetBytes(secretKey);
            // Key and canonical text are both read as ASCII bytes before HMAC-SHA1 is applied.
            var data = Encoding.ASCII.GetBytes(builder.ToString());
            using (var hmac = new HMACSHA1(key))
            {
                // SHA-1 gives 20 bytes, which become 40 lower-case hex digits: BitConverter yields
                // text like 0A-1B, which is turned into 0a1b.
                var hash = hmac.ComputeHash(data);

                // convert signature to a hex string.
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        /// <summary>
        /// Builds a Basic header whose user name is the integration key and whose password is the
        /// signature hash.
        /// </summary>
        private static AuthenticationHeaderValue GetAuthorisationHeader(string integrationKey, string signatureHash)
        {
            // prepare the authorisation header from the parameters.
            var authorisationString = $"{integrationKey}:{signatureHash}";
            // For example, key IK and hash ab12 give the text IK:ab12, which is Base64-encoded as
            // the header parameter.
            var authorisation = Convert.ToBase64String(Encoding.ASCII.GetBytes(authorisationString));
            return new AuthenticationHeaderValue("Basic", authorisation);
        }
    }
}
