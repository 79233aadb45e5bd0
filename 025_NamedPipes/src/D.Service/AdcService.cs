/*
 * Checks and completes a login against the AD Connector host named in a LoginResult3.
 * CheckAdcConnectivity calls a test endpoint with the default credentials and compares the
 * returned user GUID with the local system user identifier. CompleteLoginAsync sends a nonce with
 * a fresh RSA public key, then decrypts the returned payload with the matching private key. The
 * two methods share no state.
 */
using System;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory;
using CalmeMex.Crypto;
using CalmeMex.Model.Common.AdcApi;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.WebClient;
using CalmeMex.Windows.Native;

namespace CalmeMex.Desktop.Service
{
    public static class AdcService
    {
        public static ApiBaseResponse CheckAdcConnectivity(LoginResult3 loginResult)
        {
            var response = new ApiBaseResponse();

            try
            {
                var client = new ApiClient<UserFromIIdentity>(new Uri(loginResult.AdcHostnameIP));
                var userFromIIdenty = client.GetWithDefaultCredentials("/api/test/userdetails");

                // Outcomes map to ResultStatus: -1 for no user returned, -2 for a GUID mismatch,
                // -3 for any thrown exception, and 0 for success.
                if (userFromIIdenty == null)
                {
                    response.Successful = false;
                    response.ResultStatus = -1;
                    response.Result = "Could not connect to AD Connector";
                    // Existing comments are cleared so that only the attempted host address is
                    // reported.
                    response.Comments.Clear();
                    response.Comments.Add(string.Format("Attempted to connect to {0}", loginResult.AdcHostnameIP));
                    return response;
                }

                if (userFromIIdenty.Guid != loginResult.SystemUserIdentifier)
                {
                    response.Successful = false;
                    response.ResultStatus = -2;
                    response.Result = "AD Connector User details did not match local user";
                    response.Comments.Clear();
                    response.Comments.Add(string.Format("Attempted to connect to {0}", loginResult.AdcHostnameIP));
                    return response;
                }

                response.Successful = true;
                response.ResultStatus = 0;
            }
            catch (Exception exc)
            {
                response.Successful = false;
                response.ResultStatus = -3;
                response.Result = exc.Message;
                response.ExceptionType = exc.GetType().ToString();
            }

            return response;
        }

        public static async Task<ApiBaseResponse<string>> CompleteLoginAsync(LoginResult3 loginResult, string nonce)
        {
            var rsaProvider = new RsaPemProvider();
            // A new 2048-bit key pair is made on every call, and the private key lives only in
            // this provider, so the payload can be decrypted only within this call.
            rsaProvider.GenerateNewKeys(2048);

            var requestParameters = new RequestMessageBaseParameters<CompleteLoginRequestParameters>();
            requestParameters.Payload = new CompleteLoginRequestParameters
            {
                Nonce = nonce,
                PublicKeyPemBase64 = rsaProvider.PublicKeyPemBase64
            };

            var webClient = new ApiClient2<ApiBaseResponse<string>>(new Uri(loginResult.AdcHostnameIP));
            // Exceptions from the post itself are not caught here and reach the caller.
            var returnValue = await webClient.PostAsync("/api/1/completelogin", requestParameters).ConfigureAwait(false);

            // A failed response is returned unchanged, payload included, with no decryption
            // attempted.
            if (returnValue.Successful)
            {
                try
                {
                    returnValue.Payload = rsaProvider.DecryptFromBase64ToString(returnValue.Payload);
                }
                catch (Exception exc)
                {
                    // If decryption fails, the server's response is replaced entirely, which
                    // discards its payload and comments. The exception message is kept as the only
                    // comment.
                    returnValue = new ApiBaseResponse<string>(false);
                    returnValue.Result = "Error decrypting the Person Key returned from ADC";
                    returnValue.Comments.Add(exc.Message);
                }
            }

            return returnValue;
        }
    }
}
