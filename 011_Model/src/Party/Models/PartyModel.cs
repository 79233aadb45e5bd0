namespace CalmeMex.Model.Common.Models
{
#region Using Directives

using System;

#endregion

/// <summary>
/// Models the basic information that is inherited by all crypto identities.
/// </summary>
public abstract class PartyModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets the created on.
    /// </summary>
    /// <value>The created on.</value>
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// Gets or sets the encrypted private key.
    /// </summary>
    /// <value>The encrypted private key.</value>
    public string EncryptedPrivateKey { get; set; }

    /// <summary>
    /// Gets or sets the external GUID.
    /// </summary>
    /// <value>The external GUID.</value>
    public string ExternalGUID { get; set; }

    /// <summary>
    /// Gets or sets the external identifier.
    /// </summary>
    /// <value>The external identifier.</value>
    public string ExternalIdentifier { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance has private key.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has private key; otherwise, <c>false</c>.
    /// </value>
    public bool HasPrivateKey
    {
        get { return !string.IsNullOrEmpty(this.EncryptedPrivateKey); }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the party id.
    /// </summary>
    /// <value>The party id.</value>
    public int PartyId { get; set; }

    /// <summary>
    /// Gets or sets the party salt in Base64.
    /// </summary>
    /// <value>The party salt in Base64.</value>
    public string PartySaltBase64 { get; set; }

    /// <summary>
    /// Gets or sets the public key.
    /// </summary>
    /// <value>The public key.</value>
    public string PublicKey { get; set; }

    #endregion
}
}
