namespace CalmeMex.Crypto.Models
{
    /// <summary>
    /// Named by 011's AdminDashboardModel, which counts passwords per strength in PasswordStrengthModel
    /// </summary>
    public enum PasswordStrength
    {
    }
}
