using System.Net;
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.WebClient
{
    /// <summary>
    /// A client of one kind of API response, that answers failures with an error response rather than an exception
    /// </summary>
    public interface IApiClient2<TReturn> where TReturn : ApiBaseResponse, new()
    {
        HttpStatusCode ResponseStatusCode { get; }

        Task<TReturn> GetAsync(string apiCall);

        Task<TReturn> PostAsync<TU>(string apiCall, TU objectToPost);

        Task<TReturn> PutAsync<TU>(string apiCall, TU objectToPut);

        Task<TReturn> DeleteAsync(string apiCall);

        Task<TReturn> DeleteAsync<TU>(string apiCall, TU objectToPut);

        Task<TReturn> SearchAsync<TU>(string apiCall, TU objectToPut);

        Task<TReturn> FetchAsync<TU>(string apiCall, TU objectToPut);
    }
}
