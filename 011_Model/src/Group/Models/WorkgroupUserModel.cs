namespace CalmeMex.Model.Common.Models.Workgroup
{
    /// <summary>
    /// Models the user portion of a schema in the data set
    /// </summary>
    public class WorkgroupUserModel
    {
        /// <summary>
        /// Gets or sets the party id.
        /// </summary>
        /// <value>
        /// The party id.
        /// </value>
        public int PartyId { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username { get; set; }
    }
}
