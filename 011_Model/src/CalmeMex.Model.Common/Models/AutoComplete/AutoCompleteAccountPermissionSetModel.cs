/*
 * Carries only a single settable Name string, with no id alongside.
 */
namespace CalmeMex.Model.Common.Models.AutoComplete
{
    public class AutoCompleteAccountPermissionSetModel
    {
        public string Name { get; set; }
    }
}
