/*
 * Carries only the service provider id of the SAML app that was added or removed.
 */
using System;

namespace CalmeMex.Data {
	public class SamlAppEventArgs : EventArgs {
		public int ServiceProviderId { get; private set; }

		public SamlAppEventArgs(int serviceProviderId) {
			ServiceProviderId = serviceProviderId;
		}
	}
}
