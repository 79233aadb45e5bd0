using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api
{
    public class RequestMessageBaseParametersV3T<T> : RequestMessageBaseParameters<T>
    {
        /// <summary>
        /// Default V3 constructor
        /// </summary>
        public RequestMessageBaseParametersV3T()
        {
            this.UseHMAC = true;
        }

        /// <summary>
        /// Parameters from a login result, typed.
        /// </summary>
        /// <param name="loginResult"></param>
        public RequestMessageBaseParametersV3T(LoginResult loginResult) : base(loginResult)
        {
            this.UseHMAC = true;
        }

        /// <summary>
        /// Parameters from a login result, typed.
        /// </summary>
        /// <param name="loginResult"></param>
        /// <param name="payload"></param>
        public RequestMessageBaseParametersV3T(LoginResult loginResult, T payload) : base(loginResult, payload)
        {
            this.UseHMAC = true;
        }
    }
}
