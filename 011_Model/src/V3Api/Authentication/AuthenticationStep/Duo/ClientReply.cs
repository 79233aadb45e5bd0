/*
 * Wraps an HTTP response for a Duo call. The constructor copies the status code and reason phrase,
 * and the parsed body is attached later through ResponseContainer, which stays null until it is
 * set.
 */
using System.Net;
using System.Net.Http;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class ClientReply<T>
    {
        public ClientReply(HttpResponseMessage httpResponseMessage)
        {
            ReasonPhrase = httpResponseMessage.ReasonPhrase;
            StatusCode = httpResponseMessage.StatusCode;
        }

        public bool IsSuccessStatusCode
        {
            // Only 200 counts as success here; other 2xx codes such as 201 or 204 return false.
            get { return StatusCode == HttpStatusCode.OK; }
        }

        public string ReasonPhrase { get; private set; }

        public ResponseContainer<T> ResponseContainer { get; set; }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
