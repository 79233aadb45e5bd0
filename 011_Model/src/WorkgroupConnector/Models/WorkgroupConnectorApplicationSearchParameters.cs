namespace CalmeMex.Model.Common.Models.WorkgroupConnector
{
#region Using Directives

using CalmeMex.Model.Common.V2Api;

#endregion

/// <summary>
/// Parameters to search from workgroup connector known applications.
/// </summary>
public class WorkgroupConnectorApplicationSearchParameters : SearchRequestBaseParameters
{
    /// <summary>
    /// Gets or sets the start of the title.
    /// </summary>
    /// <value>
    /// The start of title.
    /// </value>
    public string StartOfTitle { get; set; }
}
}
