using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Authentication;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep;
using CalmeMex.Model.Common.WebClient;
using CalmeMex.Tests.Shared;
using NUnit.Framework;

namespace CalmeMex.Model.Common.Tests
{
    public class ApiClient2Tests
    {
        [Test]
        public async Task SignedFetchCarriesAnHmacOfTheRequestUnderTheSigningKey()
        {
            using (var server = new LoopbackServer((request, body) => (200, "{\"Successful\":true,\"ResultStatus\":0}")))
            {
                IApiClient2 client = new ApiClient2(server.Uri, false);
                var request = new UnifiedRequestMessageBaseParameters
                {
                    SystemUserIdentifier = "user-1",
                    HmacSigningKeyType = HmacSigningKeyType.SessionIdentifier,
                    HmacSigningKey = "session-key"
                };

                ApiBaseResponse response = await client.FetchAsync<UnifiedRequestMessageBaseParameters, ApiBaseResponse>("api/v3/Audit/Log", request);

                Assert.IsTrue(response.Successful);
                Assert.AreEqual("FETCH", server.LastMethod);
                StringAssert.StartsWith(HmacDelegatingHandler.AuthenticationScheme + " user-1:", server.LastAuthorization);
                string[] parts = server.LastAuthorization.Substring(HmacDelegatingHandler.AuthenticationScheme.Length + 1).Split(':');
                string contentHash = Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(server.LastBody)));
                string signed = "user-1FETCH" + WebUtility.UrlEncode(server.LastUrl.ToLowerInvariant()) + parts[3] + parts[2] + contentHash;
                Assert.AreEqual(Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes("session-key")).ComputeHash(Encoding.UTF8.GetBytes(signed))), parts[1]);
                StringAssert.DoesNotContain("UseHMAC", server.LastBody);
            }
        }

        [Test]
        public async Task ServerErrorAndNoServerBecomeFailedResponses()
        {
            using (var server = new LoopbackServer((request, body) => (500, "\"database down\"")))
            {
                var failed = await new ApiClient2(server.Uri).PostAsync<RequestMessageBaseParameters, ApiBaseResponse>("api/x", new RequestMessageBaseParameters());

                Assert.IsFalse(failed.Successful);
                Assert.AreEqual("InternalServerError", failed.Result);
                Assert.AreEqual("\"database down\"", failed.Comments.Single());
            }

            var unreachable = await new ApiClient2(new Uri($"http://127.0.0.1:{LoopbackServer.FreePort()}/")).GetAsync<ApiBaseResponse>("api/x");

            Assert.IsFalse(unreachable.Successful);
            Assert.AreEqual(-2, unreachable.ResultStatus);
        }

        [Test]
        public async Task RequestMarkedOfflineIsNotSent()
        {
            using (var server = new LoopbackServer((request, body) => (200, "{}")))
            {
                var response = await new ApiClient2(server.Uri).PostAsync<RequestMessageBaseParameters, ApiBaseResponse>("api/x", new RequestMessageBaseParameters { Online = false });

                Assert.IsFalse(response.Successful);
                Assert.AreEqual("Request explicitly marked offline", response.Result);
                Assert.IsNull(server.LastMethod);
            }
        }

        [Test]
        public async Task AuthenticationStepsArriveAsTheirOwnKinds()
        {
            string json = "{\"Successful\":true,\"Payload\":{\"UserAuthenticationTypeId\":100,\"SecondFactorAuthenticationChoices\":[{\"UserAuthenticationTypeId\":110},{\"UserAuthenticationTypeId\":999}]}}";
            using (var server = new LoopbackServer((request, body) => (200, json)))
            {
                var response = await new ApiClient2(server.Uri).GetAsync<ApiBaseResponse<BaseAuthenticationSessionStepModel>>("api/v3/step");

                Assert.IsInstanceOf<PassphraseAuthenticationSessionStepModel>(response.Payload);
                Assert.IsInstanceOf<DuoSecurityAuthenticationSessionStepModel>(response.Payload.SecondFactorAuthenticationChoices[0]);
                Assert.IsInstanceOf<UserAuthenticationSessionStepModel>(response.Payload.SecondFactorAuthenticationChoices[1]);
            }
        }
    }
}
