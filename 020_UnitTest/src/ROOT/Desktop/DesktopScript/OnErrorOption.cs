/*
 * Names two ways to handle an error: terminate or continue.
 */
namespace CalmeMex.DomainSpecificLanguages;

public enum OnErrorOption
{
    Terminate,
    Continue
}
