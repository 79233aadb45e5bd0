namespace CalmeMex.DomainSpecificLanguages.DesktopScript
{
    // Additional details captured when a desktop script runtime error has occurred
    public class DesktopDslRuntimeErrorDetails : RuntimeErrorDetails
    {
    }
}
