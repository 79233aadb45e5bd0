/*
 * Carries one audit entry alongside the common request fields. Both constructors create an empty
 * AuditEntryModel, and the LoginResult overload also copies the session and user identifiers
 * through the base constructor.
 */
namespace CalmeMex.Model.Common.V2Api.Audit
{
    #region Using Directives

    using Models.Auditing;

    #endregion

    public class CreateAuditRequestParameters : RequestMessageBaseParameters, IAuditEntryParameters
    {
        #region Constructors

        public CreateAuditRequestParameters() : base()
        {
            EntryModel = new AuditEntryModel();
        }

        public CreateAuditRequestParameters(LoginResult loginResult) : base(loginResult)
        {
            EntryModel = new AuditEntryModel();
        }

        #endregion

        #region Properties

        public AuditEntryModel EntryModel { get; set; }

        #endregion
    }
}
