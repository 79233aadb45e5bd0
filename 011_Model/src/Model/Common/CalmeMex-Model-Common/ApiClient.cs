using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CalmeMex.Model.Common
{
    /// <summary>
    /// JSON calls to a web API whatever the response type (unlike ApiClient2, whose responses are ApiBaseResponses), with Windows
    /// credentials when asked for and the cookies of this client. An unsuccessful status gives the type's default.
    /// </summary>
    public class ApiClient : IApiClient
    {
        public ApiClient(Uri serverUri)
        {
            SetUri(serverUri);
        }

        public CookieContainer CookieContainer { get; } = new CookieContainer();

        public HttpStatusCode ResponseStatusCode { get; private set; }

        public Uri ServerUri { get; set; }

        public bool UseDefaultCredentials { get; set; }

        public void SetUri(Uri serverUri, bool useDefaultCredentials = false)
        {
            ServerUri = serverUri;
            UseDefaultCredentials = useDefaultCredentials;
        }

        public Task<TReturn> GetAsync<TReturn>(string apiCall) => CallAsync<object, TReturn>(HttpMethod.Get, apiCall, null);

        public Task<TReturn> PostAsync<TParam, TReturn>(string apiCall, TParam payload) => CallAsync<TParam, TReturn>(HttpMethod.Post, apiCall, payload);

        public Task<TReturn> FetchAsync<TParam, TReturn>(string apiCall, TParam payload) => CallAsync<TParam, TReturn>(new HttpMethod("FETCH"), apiCall, payload);

        public Task<TReturn> PutAsync<TParam, TReturn>(string apiCall, TParam payload) => CallAsync<TParam, TReturn>(HttpMethod.Put, apiCall, payload);

        public Task<TReturn> DeleteAsync<TReturn>(string apiCall) => CallAsync<object, TReturn>(HttpMethod.Delete, apiCall, null);

        private async Task<TReturn> CallAsync<TParam, TReturn>(HttpMethod method, string apiCall, TParam payload)
        {
            var handler = new HttpClientHandler { UseDefaultCredentials = UseDefaultCredentials, CookieContainer = CookieContainer };
            using (var client = new HttpClient(handler) { BaseAddress = ServerUri })
            {
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var message = new HttpRequestMessage(method, apiCall);
                if (payload != null)
                {
                    message.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                }

                var response = await client.SendAsync(message).ConfigureAwait(false);
                ResponseStatusCode = response.StatusCode;

                return response.IsSuccessStatusCode ? await response.Content.ReadAsAsync<TReturn>().ConfigureAwait(false) : default(TReturn);
            }
        }
    }
}
