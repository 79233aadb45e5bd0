/*
 * Entity holding cached values as name/value string pairs keyed by Name, with StateName listing
 * the known names.
 */
using System.ComponentModel.DataAnnotations;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class CacheState
    {
        /// <summary>
        /// Every member name is 24 characters or fewer, so each would fit within the 30-character
        /// Name key.
        /// </summary>
        public enum StateName
        {
            // ReSharper disable once UnusedMember.Global
            Create,
            CompiledSystemExceptions,
            CryptoTestString,
            DataSetInstanceRoles,
            DataSetInstanceTemplates,
            DataSetInstances,
            LastUpdate,
            Parties,
            PartyRoles,
            PartySettings,
            SystemUsers
        }

        [Key]
        [StringLength(30)]
        public string Name { get; set; }

        /// <summary>
        /// Values longer than 1000 characters fail validation on save.
        /// </summary>
        [StringLength(1000)]
        public string Value { get; set; }
    }
}
