/*
 * Contract for a client that sends generic HTTP-style calls to a server URI, keeping a cookie
 * container and the last response status code between calls, with no constraints on payload or
 * result types.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common
{
    // ReSharper disable UnusedTypeParameter
    public interface IApiClient
    {
        CookieContainer CookieContainer { get; }

        HttpStatusCode ResponseStatusCode { get; }

        Uri ServerUri { get; set; }

        bool UseDefaultCredentials { get; set; }

        /// <summary>
        /// Sets the server address and credential mode together; useDefaultCredentials is false
        /// when omitted.
        /// </summary>
        void SetUri(Uri serverUri, bool useDefaultCredentials = false);

        Task<TReturn> GetAsync<TReturn>(string apiCall);

        Task<TReturn> PostAsync<TParam, TReturn>(string apiCall, TParam payload);

        Task<TReturn> FetchAsync<TParam, TReturn>(string apiCall, TParam payload);

        Task<TReturn> PutAsync<TParam, TReturn>(string apiCall, TParam payload);

        Task<TReturn> DeleteAsync<TReturn>(string apiCall);
    }

    // ReSharper restore UnusedTypeParameter
}
