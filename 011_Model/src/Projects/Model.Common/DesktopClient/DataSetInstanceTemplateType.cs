namespace CalmeMex.Model.Common.DesktopClient
{
    /// <summary>
    /// Kinds of data set instance template, as TemplateTypeId holds them
    /// </summary>
    public enum DataSetInstanceTemplateType
    {
        Desktop = 100,
        WebClientLauncher = 101,
        WebClient = 102
    }
}
