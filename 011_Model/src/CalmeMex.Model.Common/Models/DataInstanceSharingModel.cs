/*
 * Batches sharing-creation requests for data set instances into one list.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
	public class DataInstanceSharingModel
	{
		public List<DataSetInstanceSharingCreateMetadata> DataInstancesToBeShared { get; set; }
		public DataInstanceSharingModel()
		{
			// Created empty so callers can add requests at once.
			DataInstancesToBeShared = new List<DataSetInstanceSharingCreateMetadata>();
		}
	}
}
