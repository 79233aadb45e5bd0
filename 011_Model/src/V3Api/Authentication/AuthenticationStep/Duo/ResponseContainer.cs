using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    /// <summary>
    /// Wraps the response from the Duo in a container.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ResponseContainer<T>
    {
        /// <summary>
        /// Container status
        /// </summary>
        [JsonProperty("stat")]
        public ResponseStatus Status { get; set; }

        /// <summary>
        /// HTTP status code
        /// </summary>
        /// <remarks>
        /// Follow HTTP status codes: <see cref="http://en.wikipedia.org/wiki/List_of_HTTP_status_cods"/>
        /// All API call errors will return a JSON response
        /// with key values for the HTTP "stat" and the HTTP
        /// status code. 400, 401, 404, 405, and 429 status
        /// codes will also return extra JSON key-values for
        /// debugging use. 40* and 429 errors will likely need
        /// code changes to avoid. If 401 errors occur frequently,
        /// check system clock accuracy on both client and server.
        /// </remarks>
        [JsonProperty("code")]
        public int? Code { get; set; }

        /// <summary>
        /// Contains a text message describing the general error. Always present with http status code
        /// If message_detail is present, it will give more details. Similarly,
        /// message_detail will be present with http code 401, 403, 404, 405, and 429 messages.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("message_detail")]
        public string MessageDetail { get; set; }

        /// <summary>
        /// Full response text
        /// API return in the "response" structure.
        /// </summary>
        [JsonProperty("response")]
        public T Response { get; set; }

        /// <summary>
        /// For debugging purposes only.
        /// Full response received from Duo.
        /// </summary>
        public string ResponseContentRaw { get; set; }
    }
}
