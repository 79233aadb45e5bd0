/*
 * Entity for one named value belonging to a data set instance, looked up by the indexed
 * DataSetInstanceId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class DataElementInstance
    {
        public int DataElementId { get; set; }


        /// <summary>
        /// The database does not generate this id, so callers must supply a unique one; a duplicate
        /// fails when changes are saved.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int DataElementInstanceId { get; set; }


        [Index]
        public int DataSetInstanceId { get; set; }


        [StringLength(120)]
        public string Name { get; set; }


        [MaxLength]
        public string Value { get; set; }

    }
}
