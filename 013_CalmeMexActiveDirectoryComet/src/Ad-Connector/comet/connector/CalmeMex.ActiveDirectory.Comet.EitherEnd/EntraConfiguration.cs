/*
 * Holds the result of a validity check as a flag plus error text.
 */
namespace CalmeMex.ActiveDirectory.Comet.EitherEnd;

public class EntraConfiguration
{
    public bool IsValid { get; set; }
    public string ErrorMessage { get; set; }
}
