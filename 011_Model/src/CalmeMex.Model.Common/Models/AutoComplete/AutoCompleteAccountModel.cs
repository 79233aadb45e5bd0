/*
 * Pairs an account name with its numeric id, both freely settable.
 */
namespace CalmeMex.Model.Common.Models.AutoComplete
{
    public class AutoCompleteAccountModel
    {
        public string AccountName { get; set; }
        public int AccountId { get; set; }
    }
}
