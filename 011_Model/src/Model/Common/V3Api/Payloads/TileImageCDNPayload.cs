namespace CalmeMex.Model.Common.V3Api.Payloads
{
    /// <summary>
    /// Used to send to Azure function to generate tile URLs.
    /// </summary>
    public class TileImageCDNPayload
    {
        public int? ElementId { get; set; }
        public string CdnTileImagePath { get; set; }
        public int? AccountId { get; set; }
        public string Domain { get; set; }
        public string Comment { get; set; }
        public bool IsAdministration { get; set; }
        public int ApplicationImageType { get; set; }
        public string GlobalCdnTileImagePath { get; set; }
    }
}
