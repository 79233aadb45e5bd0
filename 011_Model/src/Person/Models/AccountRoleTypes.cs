namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// A person's roles in an account, as the account role type ids
    /// </summary>
    public enum AccountRoleTypes
    {
        Owner = 100,
        Administrator = 101
    }
}
