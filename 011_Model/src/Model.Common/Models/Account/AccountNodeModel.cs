namespace CalmeMex.Model.Common.Models.Account
{
    /// <summary>
    /// A node of an organisation's tree of accounts
    /// </summary>
    public class AccountNodeModel
    {
    }
}
