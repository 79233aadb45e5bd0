using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.Models.Interfaces;

namespace CalmeMex.Model.Common.WebClient
{
    public class ApiControllerV2 : ApiController
    {
        protected readonly ILoggerService _logger;
        protected readonly ISettings _settings;

        public ApiControllerV2(ISettings settings, ILoggerService logger)
        {
            _settings = settings;
            _logger = logger;
        }

        protected async Task<HttpResponseMessage> CreateErrorResponse(Exception ex)
        {
            var responseMessage = await Task.Run(
                    () => ResponseMessageWrapper.WrapError(Request, ex, _logger)
                )
                .ConfigureAwait(true)
            ;

            return responseMessage;
        }

        protected async Task<HttpResponseMessage> CreateUnauthorizedResponse()
        {
            var responseMessage = await Task.Run(
                    () => ResponseMessageWrapper.WrapUnauthorized(Request, _logger)
                )
                .ConfigureAwait(true)
            ;

            return responseMessage;
        }

        #region Response Handlers

        protected async Task<HttpResponseMessage> DoSearch<TParam, TReturn>(string serviceUri, TParam parameters)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
        {
            // This is an ingress point from out into our control, so retrieve the IP address
            //      so that we'll use it for all subsequent OUT requests
            var ipAddress = HttpContext.Current.Request.UserHostAddress;
            parameters.IpAddress = ipAddress;

            var client = new ApiClient2<TReturn>(new Uri(_settings.ApiUrl));

            var result = await client.SearchAsync<TParam>(serviceUri, parameters).ConfigureAwait(true);

            var response = ResponseMessageWrapper.Wrap(Request, result, client.ResponseStatusCode, _logger);

            return response;
        }

        protected async Task<HttpResponseMessage> DoFetch<TParam, TReturn>(string serviceUri, TParam parameters)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
        {
            // This is an ingress point from out into our control, so retrieve the IP address
            //      so that we'll use it for all subsequent OUT requests
            var request = HttpContext.Current.Request;
            var ipAddress = HttpContext.Current.Request.UserHostAddress;
            parameters.IpAddress = ipAddress;

            var client = new ApiClient2<TReturn>(new Uri(_settings.ApiUrl), request);

            var result = await client.FetchAsync<TParam>(serviceUri, parameters).ConfigureAwait(true);

            var response = ResponseMessageWrapper.Wrap(Request, result, client.ResponseStatusCode, _logger);

            return response;
        }

        protected async Task<HttpResponseMessage> DoPost<TParam, TReturn>(string serviceUri, TParam parameters)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
        {
            // This is an ingress point from out into our control, so retrieve the IP address
            //      so that we'll use it for all subsequent OUT requests
            var ipAddress = HttpContext.Current.Request.UserHostAddress;
            parameters.IpAddress = ipAddress;

            var client = new ApiClient2<TReturn>(new Uri(_settings.ApiUrl));

            var result = await client.PostAsync<TParam>(serviceUri, parameters).ConfigureAwait(true);

            var response = ResponseMessageWrapper.Wrap(Request, result, client.ResponseStatusCode, _logger);

            return response;
        }

        protected async Task<HttpResponseMessage> DoPut<TParam, TReturn>(string serviceUri, TParam parameters)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
        {
            // This is an ingress point from out into our control, so retrieve the IP address
            //      so that we'll use it for all subsequent OUT requests
            var ipAddress = HttpContext.Current.Request.UserHostAddress;
            parameters.IpAddress = ipAddress;

            var client = new ApiClient2<TReturn>(new Uri(_settings.ApiUrl));

            var result = await client.PutAsync<TParam>(serviceUri, parameters).ConfigureAwait(true);

            var response = ResponseMessageWrapper.Wrap(Request, result, client.ResponseStatusCode, _logger);

            return response;
        }

        protected async Task<HttpResponseMessage> DoDelete<TParam, TReturn>(string serviceUri, TParam parameters)
            where TParam : RequestMessageBaseParameters
            where TReturn : ApiBaseResponse, new()
        {
            // This is an ingress point from out into our control, so retrieve the IP address
            //      so that we'll use it for all subsequent OUT requests
            var ipAddress = HttpContext.Current.Request.UserHostAddress;
            parameters.IpAddress = ipAddress;

            var client = new ApiClient2<TReturn>(new Uri(_settings.ApiUrl));

            var result = await client.DeleteAsync<TParam>(serviceUri, parameters).ConfigureAwait(true);

            var response = ResponseMessageWrapper.Wrap(Request, result, client.ResponseStatusCode, _logger);

            return response;
        }

        #endregion

    }
}
