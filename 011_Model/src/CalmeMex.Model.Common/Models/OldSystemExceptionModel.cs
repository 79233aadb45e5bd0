/*
 * Holds one record keyed by an email address, with creation and modification audit fields and a
 * row version.
 */
using System;

namespace CalmeMex.Model.Common.Models {
	public class OldSystemExceptionModel {
		public int OldSystemExceptionId { get; set; }
		public string EmailAddress { get; set; }
		public DateTime CreatedOn { get; set; }
		public int? CreatedBy { get; set; }
		public DateTime? ModifiedOn { get; set; }
		public int? ModifiedBy { get; set; }
		public byte[] RowVersion { get; set; }
	}
}
