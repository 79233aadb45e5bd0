/*
 * Entity describing a data set by type, name (up to 120 characters) and description (up to 1000),
 * keyed by an id that the application assigns instead of the database.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class DataSet
    {
        public const int Directory = 96; // the person keys' data set (UserSecureAuthenticationController)
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetId { get; set; }

        public int DataSetTypeId { get; set; }

        [StringLength(1000)]
        public string Description { get; set; }

        [StringLength(120)]
        public string Name { get; set; }

    }
}
