namespace CalmeMex.Model.Common.Models.AccountAuthentication
{
    /// <summary>
    /// A workgroup whose members must pass a second factor under an account authentication configuration
    /// </summary>
    public class WorkgroupSecondFactorModel
    {
    }
}
