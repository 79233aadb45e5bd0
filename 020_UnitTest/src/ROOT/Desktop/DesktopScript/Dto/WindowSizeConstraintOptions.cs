/*
 * Holds optional minimum and maximum bounds for width and height; a null bound carries no value.
 */
namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;

public class WindowSizeConstraintOptions
{
    public int? MinimumWidth { get; set; }

    public int? MaximumWidth { get; set; }

    public int? MinimumHeight { get; set; }

    public int? MaximumHeight { get; set; }

}
