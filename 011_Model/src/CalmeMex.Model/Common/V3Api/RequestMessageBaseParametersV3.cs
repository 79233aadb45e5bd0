using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api
{
    /// <summary>
    /// V3 base parameters
    /// </summary>
    public class RequestMessageBaseParametersV3 : RequestMessageBaseParameters
    {
        /// <summary>
        /// Default V3 constructor
        /// </summary>
        public RequestMessageBaseParametersV3()
        {
            this.UseHMAC = true;
        }

        /// <summary>
        /// Parameters from a login result
        /// </summary>
        /// <param name="loginResult"></param>
        public RequestMessageBaseParametersV3(LoginResult loginResult) : base(loginResult)
        {
            this.UseHMAC = true;
        }
    }
}
