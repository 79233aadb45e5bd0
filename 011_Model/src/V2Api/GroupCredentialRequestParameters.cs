/*
 * Request and response shapes that each carry a list of GroupCredential items. The request adds
 * the common session fields and the response adds the ApiBaseResponse status. Every constructor
 * starts the list empty.
 */
namespace CalmeMex.Model.Common.V2Api
{
    using System.Collections.Generic;
    using DesktopClient;

    public class GroupCredentialRequestParameters : RequestMessageBaseParameters
    {
        #region Properties

        public List<GroupCredential> GroupCredentials { get; set; }

        #endregion

        #region Constructors

        public GroupCredentialRequestParameters() : base()
        {
            // To avoid null reference exceptions
            GroupCredentials = new List<GroupCredential>();
        }

        /// <summary>
        /// The base constructor copies SessionIdentifier and SystemUserIdentifier from the login
        /// result before the list is created.
        /// </summary>
        public GroupCredentialRequestParameters(LoginResult loginResult) : base(loginResult)
        {
            // To avoid null reference exceptions
            GroupCredentials = new List<GroupCredential>();
        }

        #endregion
    }

    public class GroupCredentialResponse : ApiBaseResponse
    {
        public List<GroupCredential> GroupCredentials { get; set; }

        public GroupCredentialResponse() : base()
        {
            GroupCredentials = new List<GroupCredential>();
        }

        /// <summary>
        /// With true, Successful is set and ResultStatus is 0. With false, it keeps the failed
        /// default of -1.
        /// </summary>
        public GroupCredentialResponse(bool defaultToSuccess) : base(defaultToSuccess)
        {
            GroupCredentials = new List<GroupCredential>();
        }


    }
}
