/*
 * Typed form of the API client contract in which payloads must derive from
 * RequestMessageBaseParameters and results from ApiBaseResponse with a parameterless constructor;
 * unlike IApiClient it exposes no response status code.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common
{
    // ReSharper disable UnusedTypeParameter
    public interface IApiClient2
    {
        CookieContainer CookieContainer { get; }

        Uri ServerUri { get; set; }

        bool UseDefaultCredentials { get; set; }

        void SetUri(Uri serverUri, bool useDefaultCredentials = false);

        /// <summary>
        /// The new() constraint lets an implementation construct a TReturn itself rather than only
        /// deserialising one.
        /// </summary>
        Task<TReturn> GetAsync<TReturn>(string apiCall) where TReturn : ApiBaseResponse, new();

        Task<TReturn> PostAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new();

        Task<TReturn> FetchAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new();

        Task<TReturn> PutAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new();

        /// <summary>
        /// This DeleteAsync overload sends no payload, while the next one also carries a parameters
        /// object.
        /// </summary>
        Task<TReturn> DeleteAsync<TReturn>(string apiCall) where TReturn : ApiBaseResponse, new();

        Task<TReturn> DeleteAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new();

        /// <summary>
        /// SearchAsync has the same constraints as PostAsync, so its payload must still be a
        /// request parameters object.
        /// </summary>
        Task<TReturn> SearchAsync<TParam, TReturn>(string apiCall, TParam payload)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new();
    }

    // ReSharper restore UnusedTypeParameter
}
