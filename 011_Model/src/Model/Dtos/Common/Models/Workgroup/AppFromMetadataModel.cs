namespace CalmeMex.Model.Common
{
    public class AppFromMetadataModel
    {
        private string fileName { get; set; }
        private string description { get; set; }
    }
}
