using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.WebClient;

namespace CalmeMex.Model.Common
{
    /// <summary>
    /// One client for every kind of API response: each call goes through ApiClient2&lt;TReturn&gt; (HMAC signing, offline requests, error responses),
    /// with Windows credentials when asked for and the cookies of this client. It stands beside IApiClient2, where its callers look for it.
    /// </summary>
    public class ApiClient2 : IApiClient2
    {
        public ApiClient2(Uri serverUri) : this(serverUri, false)
        {
        }

        public ApiClient2(Uri serverUri, bool useWindowsAuthentication)
        {
            SetUri(serverUri, useWindowsAuthentication);
        }

        public CookieContainer CookieContainer { get; } = new CookieContainer();

        public Uri ServerUri { get; set; }

        public bool UseDefaultCredentials { get; set; }

        public void SetUri(Uri serverUri, bool useDefaultCredentials = false)
        {
            ServerUri = serverUri;
            UseDefaultCredentials = useDefaultCredentials;
        }

        private ApiClient2<TReturn> ClientFor<TReturn>() where TReturn : ApiBaseResponse, new()
        {
            return new ApiClient2<TReturn>(ServerUri)
            {
                InnerHandler = new HttpClientHandler { UseDefaultCredentials = UseDefaultCredentials, CookieContainer = CookieContainer }
            };
        }

        public Task<TReturn> GetAsync<TReturn>(string apiCall) where TReturn : ApiBaseResponse, new()
            => ClientFor<TReturn>().GetAsync(apiCall);

        public Task<TReturn> PostAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
            => ClientFor<TReturn>().PostAsync(apiCall, payload);

        public Task<TReturn> FetchAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
            => ClientFor<TReturn>().FetchAsync(apiCall, payload);

        public Task<TReturn> PutAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
            => ClientFor<TReturn>().PutAsync(apiCall, payload);

        public Task<TReturn> DeleteAsync<TReturn>(string apiCall) where TReturn : ApiBaseResponse, new()
            => ClientFor<TReturn>().DeleteAsync(apiCall);

        public Task<TReturn> DeleteAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
            => ClientFor<TReturn>().DeleteAsync(apiCall, payload);

        public Task<TReturn> SearchAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
            => ClientFor<TReturn>().SearchAsync(apiCall, payload);
    }
}
