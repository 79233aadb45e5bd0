/*
 * Contact mechanism model specialised with an email address string.
 */
namespace CalmeMex.Model.Common.Models
{
    public class EmailContactMechanismModel : ContactMechanismModel
    {
        public string EMailAddress { get; set; }
    }
}
