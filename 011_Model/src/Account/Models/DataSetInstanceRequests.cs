namespace CalmeMex.Model.Common.Models.DataSetInstance
{
#region Using Directives

using CalmeMex.Model.Common.ModelBaseClasses;

#endregion

/// <summary>
/// Models parameters required to request an data set instance on behalf of a party
/// </summary>
public class EncryptingPartyDataSetInstanceRequestModel
{
    /// <summary>
    /// Gets or sets the encrypting party identifier.
    /// </summary>
    /// <value>
    /// The encrypting party identifier.
    /// </value>
    public int EncryptingPartyId { get; set; }

    /// <summary>
    /// Gets or sets the data set instance identifier.
    /// </summary>
    /// <value>
    /// The data set instance identifier.
    /// </value>
    public int DataSetInstanceId { get; set; }
}
}
