namespace CalmeMex.Model.Common.AdcApi
{
    /// <summary>
    /// One bookmark (a login or a secure note) of the account, decrypted from the AD connector's local cache for export
    /// </summary>
    public class BookmarkExportModel
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string PasswordStrength { get; set; }
        public string Notes { get; set; }
        public string Tags { get; set; }
    }
}
