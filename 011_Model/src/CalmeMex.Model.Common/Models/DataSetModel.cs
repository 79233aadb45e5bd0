/*
 * Describes a data set by id, name and description, with its element definitions.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
	public class DataSetModel
	{
		public int DataSetId { get; set; }

		public string DataSetName { get; set; }

		public string Description { get; set; }

		public List<DataElementModel> DataElements { get; set; }
	}
}
