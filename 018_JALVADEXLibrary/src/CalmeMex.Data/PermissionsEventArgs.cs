/*
 * Carries a permission change for one data set instance role. Permissions stays the raw integer it
 * was given and is not decoded here.
 */
using System;

namespace CalmeMex.Data {
	public class PermissionsEventArgs : EventArgs {
		public PermissionsEventArgs(int roleId, int dataSetInstanceId, int permissions) {
			RoleId = roleId;
			DataSetInstanceId = dataSetInstanceId;
			Permissions = permissions;
		}

		public int DataSetInstanceId { get; private set; }
		public int Permissions { get; private set; }
		public int RoleId { get; private set; }
	}
}
