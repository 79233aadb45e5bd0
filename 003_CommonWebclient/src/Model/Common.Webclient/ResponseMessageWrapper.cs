using System;
using System.Net;
using System.Net.Http;
using CalmeMex.Model.Common.Models.Interfaces;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.WebClient
{
    /// <summary>
    /// Turns what the inner API answered, an exception or a refusal into the response a proxy controller sends back
    /// </summary>
    public static class ResponseMessageWrapper
    {
        /// <summary>
        /// The inner API's answer with its status; 502 Bad Gateway when the inner API gave no answer
        /// </summary>
        public static HttpResponseMessage Wrap(HttpRequestMessage request, ApiBaseResponse result, HttpStatusCode statusCode, ILoggerService logger)
        {
            if (statusCode == 0)
                statusCode = HttpStatusCode.BadGateway;
            if (!result.Successful)
                logger?.Warn($"{request.Method} {request.RequestUri} answered {(int)statusCode}: {result.AllErrorText}");

            return request.CreateResponse(statusCode, result);
        }

        public static HttpResponseMessage WrapError(HttpRequestMessage request, Exception ex, ILoggerService logger)
        {
            logger?.Error($"{request.Method} {request.RequestUri} failed", ex);

            return request.CreateResponse(HttpStatusCode.InternalServerError, new ApiBaseResponse(ex));
        }

        public static HttpResponseMessage WrapUnauthorized(HttpRequestMessage request, ILoggerService logger)
        {
            logger?.Warn($"{request.Method} {request.RequestUri} refused: not authorised");

            return request.CreateResponse(HttpStatusCode.Unauthorized, new ApiBaseResponse(false) { Result = HttpStatusCode.Unauthorized.ToString() });
        }
    }
}
