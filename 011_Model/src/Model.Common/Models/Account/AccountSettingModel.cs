namespace CalmeMex.Model.Common.Models.Account
{
    /// <summary>
    /// An account's value of one setting type
    /// </summary>
    public class AccountSettingModel
    {
        public int AccountSettingId { get; set; }
        public int AccountSettingTypeId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? ValueInt { get; set; }
        public string ValueText { get; set; }
    }

}
