namespace CalmeMex.Model.Common.V3Api
{
    using CalmeMex.Model.Common.V2Api;

    /// <summary>
    /// Defines whether we are fetching bookmark as a fetch by data set or by party id.
    /// </summary>
    public enum FetchBookmarkBy
    {
        // ReSharper disable once InconsistentNaming
        DataSetInstance,
        Party
    }
}
