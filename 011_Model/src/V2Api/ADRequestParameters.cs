/*
 * Adds API key, account, organisation and service identifiers to the common request fields, and
 * the generic subclass also carries a typed Payload chosen by the caller.
 */
namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives



    #endregion

    /// <summary>
    /// Interrogate Active Directory
    /// </summary>
    public class ADRequestParameters : RequestMessageBaseParameters
    {
        #region Properties

        public string ApiKey { get; set; }
        public string AccountId { get; set; }
        public int OrganisationId { get; set; }
        public int ServiceId { get; set; }

        #endregion
    }

    public class ADRequestParameters<T> : ADRequestParameters
    {
        #region Properties

        public T Payload { get; set; }

        #endregion
    }
}
