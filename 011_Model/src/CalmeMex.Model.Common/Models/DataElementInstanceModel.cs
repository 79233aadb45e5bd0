namespace CalmeMex.Model.Common.Models
{
	/// <summary>
	/// Instance of a DataElement - name and encrypted value pair.
	/// </summary>
	public class DataElementInstanceModel
	{
		/// <summary>
		/// The encrypted value. 
		/// </summary>
		public string Value { get; set; }

		public int DataElementId { get; set; }

		public int DataElementInstanceId { get; set; }

		public string Name { get; set; }

		public DataElementInstanceModel()
		{
		}

		//copy constructor
		public DataElementInstanceModel(DataElementInstanceModel from)
		{
			Value = from.Value;
			DataElementId = from.DataElementId;
			DataElementInstanceId = from.DataElementInstanceId;
			Name = from.Name;
		}
	}
}
