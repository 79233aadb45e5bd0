namespace CalmeMex.Model.Common.Models
{
#region Using Directives

using System;

#endregion

/// <summary>
/// Models a CalmeMex user service.
/// </summary>
public class ServiceModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the service id.
    /// </summary>
    /// <value>The service id.</value>
    public int ServiceId { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [available stand alone].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [available stand alone]; otherwise, <c>false</c>.
    /// </value>
    public bool? AvailableStandAlone { get; set; }

    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    /// <value>The start date.</value>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    /// <value>The end date.</value>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Gets or sets the created on.
    /// </summary>
    /// <value>The created on.</value>
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// Gets or sets the created by.
    /// </summary>
    /// <value>The created by.</value>
    public int? CreatedBy { get; set; }

    /// <summary>
    /// Gets or sets the modified on.
    /// </summary>
    /// <value>The modified on.</value>
    public DateTime? ModifiedOn { get; set; }

    /// <summary>
    /// Gets or sets the modified by.
    /// </summary>
    /// <value>The modified by.</value>
    public int? ModifiedBy { get; set; }

    /// <summary>
    /// Gets or sets the row version.
    /// </summary>
    /// <value>The row version.</value>
    public byte[] RowVersion { get; set; }

    /// <summary>
    /// Gets or sets the maximum num data set instances.
    /// </summary>
    /// <value>
    /// The maximum num data set instances.
    /// </value>
    public int? MaxNumDataSetInstances { get; set; }


    /// <summary>
    /// Gets or sets the maximum num users.
    /// </summary>
    /// <value>
    /// The maximum num users.
    /// </value>
    public int? MaxNumUsers { get; set; }
    #endregion
}
}
