/*
 * Entity for one instance of a data set. It carries its element values and roles as collections,
 * an optional template link, a status id and a disabled flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class DataSetInstance
    {
        public virtual ICollection<DataElementInstance> DataElementInstances { get; set; }

        public int DataSetId { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetInstanceId { get; set; }

        public virtual ICollection<DataSetInstanceRole> DataSetInstanceRoles { get; set; }

        public int DataSetInstanceStatusId { get; set; }


        public virtual DataSetInstanceTemplate DataSetInstanceTemplate { get; set; }


        [Index]
        public int? DataSetInstanceTemplateId { get; set; }

        public bool Disabled { get; set; }

        /// <summary>
        /// Starts both collections empty, so a new instance can take added items without null
        /// checks. Because they are virtual, Entity Framework can load them lazily through proxies.
        /// </summary>
        public DataSetInstance()
        {
            DataElementInstances = new List<DataElementInstance>();
            DataSetInstanceRoles = new List<DataSetInstanceRole>();
        }

    }
}
