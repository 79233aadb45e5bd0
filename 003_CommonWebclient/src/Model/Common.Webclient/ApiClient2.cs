using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using CalmeMex.Model.Common.V2Api;


namespace CalmeMex.Model.Common.WebClient
{
    /// <summary>
    /// Failures are returned as a TReturn with Successful = false instead of being thrown. The
    /// new() constraint is what allows building these results.
    /// </summary>
    public class ApiClient2<TReturn> : IApiClient2<TReturn> where TReturn : ApiBaseResponse, new()
    {
        protected readonly Uri _privateServerUri;

        protected string _authorizationHeader;   // Header to send to inner API server (only if call originated from a public trusted server)

        protected bool _useHmac;

        protected readonly string _originalRequestUrl;

        /// <summary>
        /// Shared across calls, so the last network call wins. The offline, exception and Get paths
        /// do not update it.
        /// </summary>
        public HttpStatusCode ResponseStatusCode { get; private set; }

        /// <summary>
        /// The handler that sends the signed requests, for credentials and cookies; none: the framework's default
        /// </summary>
        internal HttpClientHandler InnerHandler { get; set; }

        /// <summary>
        /// Orginating server / client 
        /// </summary>
        /// <param name="privateServerUri"></param>
        public ApiClient2(Uri privateServerUri)
        {
            _privateServerUri = privateServerUri;
        }


        /// <summary>
        /// Internal server
        /// </summary>
        /// <param name="privateServerUri"></param>
        /// <param name="request"></param>
        public ApiClient2(Uri privateServerUri, HttpRequest request)
        {
            _privateServerUri = privateServerUri;
            _originalRequestUrl = request.RawUrl;
            _authorizationHeader = request.Headers.Get("Authorization");
            _useHmac = _authorizationHeader?.StartsWith("MIMEVEL-2-HMAC-256", StringComparison.OrdinalIgnoreCase) ?? false;
        }


        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<TReturn> GetAsync(string apiCall)
        {
            return await DoCallAsync<Object>(HttpMethod.Get, apiCall, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Internal API Servers Only!!
        /// Do a call to the server without sending any parameters.
        /// </summary>
        /// <param name="apiCall">The method to call</param>
        /// <returns>Object returned from the server.</returns>
        public TReturn Get(string apiCall)
        {
            var client = new HttpClient();

            client.BaseAddress = _privateServerUri;
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            try
            {
                var response = client.GetAsync(apiCall).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();

                return response.Content.ReadAsAsync<TReturn>().GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                // On failure only Comments carries information; the other TReturn members keep
                // their initial values.
                var result = new TReturn();
                result.Comments.Add(ex.Message);
                return result;
            }
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPost">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<TReturn> PostAsync<TU>(string apiCall, TU objectToPost)
        {
            return await DoCallAsync(HttpMethod.Post, apiCall, objectToPost).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPut">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<TReturn> PutAsync<TU>(string apiCall, TU objectToPut)
        {
            return await DoCallAsync(HttpMethod.Put, apiCall, objectToPut).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<TReturn> DeleteAsync(string apiCall)
        {
            return await DoCallAsync<Object>(HttpMethod.Delete, apiCall, null).ConfigureAwait(false);
        }

        public async Task<TReturn> DeleteAsync<TU>(string apiCall, TU objectToPut)
        {
            return await DoCallAsync(HttpMethod.Delete, apiCall, objectToPut).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPut">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<TReturn> SearchAsync<TU>(string apiCall, TU objectToPut)
        {
            return await DoCallAsync(new HttpMethod("SEARCH"), apiCall, objectToPut).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPut">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<TReturn> FetchAsync<TU>(string apiCall, TU objectToPut)
        {
            return await DoCallAsync(new HttpMethod("FETCH"), apiCall, objectToPut).ConfigureAwait(false);
        }


        private async Task<TReturn> DoCallAsync<TSend>(HttpMethod method, string apiCall, TSend objectToSend)
        {
            RequestMessageBaseParameters requestMessageBaseParameters = null;

            if (!Object.Equals(objectToSend, default(TSend)))
            {
                // Any non-default body is read as RequestMessageBaseParameters.
                requestMessageBaseParameters = objectToSend as RequestMessageBaseParameters;

                // When a header was forwarded, its scheme decides UseHMAC. Otherwise the caller's
                // own setting stands.
                requestMessageBaseParameters.UseHMAC = (_authorizationHeader == null) ? requestMessageBaseParameters.UseHMAC : _useHmac;

                // Returns without any network call, and ResponseStatusCode is left as it was.
                if (requestMessageBaseParameters.Online == false)
                {
                    // Explicitly marked as work-offline

                    return new TReturn
                    {
                        Successful = false,
                        ResultStatus = -1,
                        Result = "Request explicitly marked offline"
                    };
                }
            }

            try
            {
                // Receives null parameters for bodiless calls such as GetAsync and DeleteAsync.
                var handler = new HmacDelegatingHandler(requestMessageBaseParameters);

                // HttpClientFactory.Create treats InnerHandler as the innermost handler. The HMAC
                // handler wraps it, so it sends what the HMAC handler has signed.
                var client = InnerHandler == null
                    ? System.Net.Http.HttpClientFactory.Create(handler) // Pass the message through the message signing process
                    : System.Net.Http.HttpClientFactory.Create(InnerHandler, handler);

                client.BaseAddress = _privateServerUri;
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (_authorizationHeader != null)
                {
                    // Added without validation so the forwarded scheme and value pass through
                    // unparsed.
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", _authorizationHeader);
                }

                var message = new HttpRequestMessage(method, apiCall);

                //if an object was passed to the call, cast it to json and add it to the message content
                if (Object.Equals(objectToSend, default(TSend)) == false)
                {
                    // Same default(TSend) test as above: a default value type sends no body.
                    message.Content = new ObjectContent<TSend>(objectToSend, new JsonMediaTypeFormatter());
                }

                var response = await client.SendAsync(message).ConfigureAwait(false);

                ResponseStatusCode = response.StatusCode;

                if (response.IsSuccessStatusCode)
                    return await response.Content.ReadAsAsync<TReturn>().ConfigureAwait(false);

                // For a non-2xx response, the raw response body is kept in Comments. Result holds
                // the enum name, for example "NotFound" for a 404. HttpStatusCode is set only on
                // this path.
                var comments = new List<string>();

                var comment = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                comments.Add(comment);

                return new TReturn
                {
                    Successful = false,
                    ResultStatus = -1,
                    Result = ResponseStatusCode.ToString(),
                    HttpStatusCode = ResponseStatusCode,
                    Comments = comments
                };

            }
            catch (Exception ex)
            {
                var response = "Error in webservice request.";

                return new TReturn
                {
                    Successful = false,
                    ResultStatus = ex is HttpResponseException ? -1 : -2,
                    Result = response,
                    Comments = AssembleExceptionComments(ex)
                };
            }
        }

        /// <summary>
        /// The outer message comes first, followed by inner messages in order. The first
        /// WebException is replaced by a fixed connect message, and the walk stops there. Example:
        /// an HttpRequestException wrapping a WebException yields two entries.
        /// </summary>
        private List<string> AssembleExceptionComments(Exception ex)
        {
            var comments = new List<string>();

            comments.Add(ex.Message);

            var innerEx = ex.InnerException;
            while (innerEx != null)
            {
                if (innerEx is WebException)
                {
                    comments.Add("Unable to connect to the webservice.");
                    break;
                }
                comments.Add(innerEx.Message);
                innerEx = innerEx.InnerException;
            }

            return comments;
        }
    }
}
