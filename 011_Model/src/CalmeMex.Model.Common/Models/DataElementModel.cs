/*
 * Describes a data element definition: name, description, type details and an encryption flag.
 */
namespace CalmeMex.Model.Common.Models
{
	public class DataElementModel
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public int DataElementTypeId { get; set; }

		public string DataElementTypeName { get; set; }

		public string DataElementTypeDescription { get; set; }

		public bool IsEncrypted { get; set; }

		public int DataElementId { get; set; }

		/// <summary>
		/// Nullable, so an element may have no display order set.
		/// </summary>
		public int? DisplayOrder { get; set; }
	}
}
