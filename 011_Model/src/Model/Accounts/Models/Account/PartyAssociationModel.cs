namespace CalmeMex.Model.Common.Models
{
using System.Collections.Generic;
using CalmeMex.Model.Common.ModelBaseClasses;

/// <summary>
/// Models the information associated with a new association between two parties of a specified party role type.
/// </summary>
/// <seealso cref="ResponseWrapperBaseModel" />
public class PartyAssociationModel : ResponseWrapperBaseModel
{
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PartyAssociationModel" /> class.
    /// </summary>
    public PartyAssociationModel()
    {
        this.AssociateWith = new List<PartyPermissionMap>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PartyAssociationModel" /> class.
    /// </summary>
    /// <param name="request">The request.</param>
    public PartyAssociationModel(RequestParameterBaseModel request)
        : base(request)
    {
        this.AssociateWith = new List<PartyPermissionMap>();
    }

    #endregion

    #region Instance Properties

    /// <summary>
    /// Gets or sets the party identifier to associate the to parties with.
    /// </summary>
    /// <value>
    /// From party identifier.
    /// </value>
    public int FromPartyId { get; set; }

    /// <summary>
    /// Gets or sets the type of the party association from.
    /// </summary>
    /// <value>
    /// The type of the party association from.
    /// </value>
    public int FromPartyTypeId { get; set; }

    /// <summary>
    /// Gets the type of the party association to.
    /// </summary>
    /// <value>
    /// The type of the party association to.
    /// </value>
    public int ToPartyTypeId { get; set; }

    /// <summary>
    /// Gets the type of the role.
    /// </summary>
    /// <value>
    /// The type of the role.
    /// </value>
    public int PartyRoleTypeId { get; set; }

    /// <summary>
    /// Gets the associate with.
    /// </summary>
    /// <value>
    /// The associate with.
    /// </value>
    public List<PartyPermissionMap> AssociateWith { get; set; }

    #endregion
}
}
