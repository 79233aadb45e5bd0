using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CalmeMex.Model.Common.WebClient
{
    /// <summary>
    /// Typed JSON client. Every request asks for application/json and reads the response body as T.
    /// Calls are made against the base ServerUri.
    /// </summary>
    public class ApiClient<T>
    {
        protected readonly Uri ServerUri;

        /// <summary>
        /// Only DoCallAsync sets this, and each call overwrites it. The synchronous Get methods
        /// leave it unchanged.
        /// </summary>
        public HttpStatusCode ResponseStatusCode { get; private set; }

        public ApiClient(Uri serverUri)
        {
            ServerUri = serverUri;
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<T> GetAsync(string apiCall)
        {
            // Passing null as object means no request body is sent.
            return await DoCallAsync<object>(HttpMethod.Get, apiCall, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server without sending any parameters.
        /// The call will use the Default Credentials.
        /// </summary>
        /// <param name="apiCall">The method to call</param>
        /// <returns>Object returned from the server.</returns>
        public T GetWithDefaultCredentials(string apiCall)
        {
            return PerformGet(apiCall, true);
        }

        /// <summary>
        /// Do a call to the server without sending any parameters.
        /// </summary>
        /// <param name="apiCall">The method to call</param>
        /// <returns>Object returned from the server.</returns>
        public T Get(string apiCall)
        {
            return PerformGet(apiCall, false);
        }

        /// <summary>
        /// Blocks the calling thread until the response arrives. Non-2xx statuses throw in
        /// EnsureSuccessStatusCode and come back as default(T), which is null for reference types.
        /// Exceptions other than HttpRequestException propagate to the caller.
        /// </summary>
        private T PerformGet(string apiCall, bool useDefaultCredentials)
        {
            HttpClient client;

            if (useDefaultCredentials)
            {
                client = new HttpClient(new HttpClientHandler() { UseDefaultCredentials = true });
            }
            else
            {
                client = new HttpClient();
            }

            client.BaseAddress = ServerUri;
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            try
            {
                var response = client.GetAsync(apiCall).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();

                // .Result wraps any read or deserialization failure in an AggregateException,
                // which the catch below does not handle.
                return response.Content.ReadAsAsync<T>().Result;
            }
            catch (HttpRequestException)
            {
                return default(T);

            }
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPost">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<T> PostAsync<TU>(string apiCall, TU objectToPost)
        {
            return await DoCallAsync(HttpMethod.Post, apiCall, objectToPost).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPut">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<T> PutAsync<TU>(string apiCall, TU objectToPut)
        {
            return await DoCallAsync(HttpMethod.Put, apiCall, objectToPut).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<T> DeleteAsync(string apiCall)
        {
            return await DoCallAsync<object>(HttpMethod.Delete, apiCall, null).ConfigureAwait(false);
        }

        public async Task<T> DeleteAsync<TU>(string apiCall, TU objectToPut)
        {
            return await DoCallAsync(HttpMethod.Delete, apiCall, objectToPut).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPut">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<T> SearchAsync<TU>(string apiCall, TU objectToPut)
        {
            // HttpMethod accepts any token, so SEARCH and FETCH go out as custom verbs.
            return await DoCallAsync(new HttpMethod("SEARCH"), apiCall, objectToPut).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a call to the server.
        /// </summary>
        /// <param name="apiCall">Name of the method to call.</param>
        /// <param name="objectToPut">Object to send to the server.</param>
        /// <returns>Object returned from the server.</returns>
        public async Task<T> FetchAsync<TU>(string apiCall, TU objectToPut)
        {
            return await DoCallAsync(new HttpMethod("FETCH"), apiCall, objectToPut).ConfigureAwait(false);
        }

        /// <summary>
        /// A non-success status returns default(T) without throwing. Transport and other failures
        /// are rethrown as MimevelWebException.
        /// </summary>
        private async Task<T> DoCallAsync<TU>(HttpMethod method, string apiCall, TU objectToPut)
        {
            try
            {

                var client = new HttpClient { BaseAddress = ServerUri };
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var message = new HttpRequestMessage(method, apiCall);

                //if an object was passed cast it to json and add it to the message content
                if (Object.Equals(objectToPut, default(TU)) != true)
                {
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(objectToPut);
                    message.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                }

                var response = await client.SendAsync(message).ConfigureAwait(false);

                // This is recorded before the success check so callers can tell a failed call from
                // a successful empty result.
                ResponseStatusCode = response.StatusCode;

                if (response.IsSuccessStatusCode)
                    return await response.Content.ReadAsAsync<T>().ConfigureAwait(false);
                else
                    return default(T);
            }
            catch (HttpRequestException httpEx)
            {
                var message = "Error in webservice request.";

                var ex = httpEx.InnerException;
                // Walks the inner-exception chain. The first WebException found switches to the
                // connection message.
                while (ex != null)
                {
                    if (ex is WebException)
                    {
                        message = "Unable to connect to the webservice.";
                        break;
                    }

                    ex = ex.InnerException;
                }

                throw new MimevelWebException(message, httpEx);
            }
            catch (Exception ex)
            {
                // Sibling catch blocks do not catch each other's throws, so the
                // MimevelWebException above reaches the caller. Example message: "Error calling
                // the webservice : GET items" plus the inner message.
                throw new MimevelWebException(String.Format("Error calling the webservice : {0} {1}  \r\n{2}", method.Method, apiCall, ex.Message), ex);
            }
        }
    }
}
