namespace CalmeMex.Model.Common.Models.Account
{
    /// <summary>
    /// An account a user is assigned to
    /// </summary>
    public class UserAccountModel
    {
    }
}
