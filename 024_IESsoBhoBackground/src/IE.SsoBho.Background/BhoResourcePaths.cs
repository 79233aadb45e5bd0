namespace CalmeMex.IE.SsoBho.Background
{
    // The manifest resource names of the icons, knockout scripts and style sheets that ExternalScriptsManager loads, one constant
    // each. Those files are not in the repository, so none is listed.

    public static class BhoIconPaths
    {
    }

    public static class BhoKnockoutScriptPaths
    {
    }

    public static class BhoStyleSheetsPaths
    {
    }
}
