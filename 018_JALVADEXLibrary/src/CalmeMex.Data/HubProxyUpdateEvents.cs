/*
 * Turns messages from a SignalR hub proxy into the typed .NET events of IUpdateEvents. A caller
 * passes the proxy to SetProxy, which registers one handler per server method name. Each handler
 * keeps only the ids it needs and drops names and titles. It wraps those ids in an event-args
 * object and raises the matching event. If nothing has subscribed, the message is received and
 * discarded.
 */
using System;
using Microsoft.AspNet.SignalR.Client;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Data { 
	public class HubProxyUpdateEvents : IUpdateEvents {
		public event EventHandler<BookmarkEventArgs> BookmarkOrWorkgroupAdded;
		public event EventHandler<BookmarkEventArgs> BookmarkRemoved;
		public event EventHandler<BookmarkEventArgs> BookmarkShareRemoved;
		public event EventHandler<BookmarkEventArgs> BookmarkUpdated;
		public event EventHandler<PermissionsEventArgs> PermissionsChanged;
		public event EventHandler<SamlAppEventArgs> SamlAppAdded;
		public event EventHandler<SamlAppEventArgs> SamlAppRemoved;
		public event EventHandler<WorkgroupEventArgs> WorkgroupBookmarkAdded;
		public event EventHandler<WorkgroupEventArgs> WorkgroupBookmarkRemoved;
		public event EventHandler<WorkgroupEventArgs> WorkgroupRemoved;
		public event EventHandler<TemplateEventArgs> TemplateAddedOrChanged;
		public event EventHandler<TemplateEventArgs> TemplateRemoved;
		public event EventHandler<BookmarkEventArgs> BookmarkAwaitingRsaDecryption;
		public event EventHandler LoggedOut;

		/// <summary>
		/// Holds the proxy from the most recent SetProxy call and is null until the first call.
		/// </summary>
		public IHubProxy Proxy { get; private set; }

		/// <summary>
		/// Each name string and its type arguments must agree with how the server invokes that
		/// method. Lambda parameters are positional, so reordering the type arguments changes which
		/// value lands in which id.
		/// </summary>
		public void SetProxy(IHubProxy proxy) {
			Proxy = proxy;

			// The message text is ignored, and subscribers receive only EventArgs.Empty.
			Proxy.On<string>("notifyDisabledAndLogOut", message => LoggedOut?.Invoke(this, EventArgs.Empty));
			Proxy.On<int, string>("notifyNewShare", // (id, shareName)
				(id, value) => BookmarkOrWorkgroupAdded?.Invoke(this, new BookmarkEventArgs(id)));
			// The role model arrives whole and is unpacked in the constructor's order: role id,
			// then instance id, then permissions.
			Proxy.On<DataSetInstanceRoleModel>("notifyDataSetInstancePermissionChange",
				role => PermissionsChanged?.Invoke(this, new PermissionsEventArgs(role.DataSetInstanceRoleId, role.DataSetInstanceId, role.Permissions)));
			Proxy.On<string, int>("notifyUserRemovedFromWorkgroup", // (workgroupName, partyId)
				(workgroupName, workgroupPartyId) => WorkgroupRemoved?.Invoke(this, new WorkgroupEventArgs(workgroupPartyId)));
			// The third argument is the bookmark and the fourth is the workgroup, but
			// WorkgroupEventArgs takes the workgroup first, so the lambda swaps them.
			Proxy.On<string, string, int, int>("notifyDataSetRemovedFromWorkgroupV2", // (workgroupName, bookmarkTitle, bookmarkId, workgroupPartyId)
				(workgroupName, bookmarkTitle, bookmarkId, workgroupId) => WorkgroupBookmarkRemoved?.Invoke(this, new WorkgroupEventArgs(workgroupId, bookmarkId)));
			Proxy.On<string, string, int, int>("notifyDataSetAddedToWorkgroupV2", // (WorkgroupName, bookmarkTitle, bookmarkId, WorkgroupPartyId)
				(workgroupName, bookmarkTitle, bookmarkId, workgroupId) => WorkgroupBookmarkAdded?.Invoke(this, new WorkgroupEventArgs(workgroupId, bookmarkId)));
			// Uses the two-id constructor, so OwningPartyId is set while DataSetInstanceRoleId
			// stays zero.
			Proxy.On<string, int, int>("notifyDataSetInstanceShareRemovedV2", // (bookmarkTitle, dsiId, owningPartyId)
				(bookmarkTitle, bookmarkId, owningPartyId) => BookmarkShareRemoved?.Invoke(this, new BookmarkEventArgs(bookmarkId, owningPartyId)));
			// The updating party id is dropped, and only BookmarkId is set.
			Proxy.On<string, int, int>("notifyAccountUsersOfDataSetInstanceUpdateV2", // (bookmarkTitle, dsiId, updatingPartyId)
				(bookmarkTitle, bookmarkId, updatingPartyId) => BookmarkUpdated?.Invoke(this, new BookmarkEventArgs(bookmarkId)));
			Proxy.On<string, int>("notifyAccountUsersOfDataSetInstanceDeletion", // (bookmarkTitle, dsiId)
				(bookmarkTitle, bookmarkId) => BookmarkRemoved?.Invoke(this, new BookmarkEventArgs(bookmarkId)));
			Proxy.On<int, string>("notifySAMLAppAdded", (samlAccountServiceProviderId, title) => SamlAppAdded?.Invoke(this, new SamlAppEventArgs(samlAccountServiceProviderId)));
			Proxy.On<int, string>("notifySAMLAppRemoved", (samlAccountServiceProviderId, title) => SamlAppRemoved?.Invoke(this, new SamlAppEventArgs(samlAccountServiceProviderId)));
			Proxy.On<int>("notifyAccountUsersOfDataSetInstanceTemplateAdded", templateId => TemplateAddedOrChanged?.Invoke(this, new TemplateEventArgs(templateId)));
			Proxy.On<int>("notifyAccountUsersOfDataSetInstanceTemplateDeleted", templateId => TemplateRemoved?.Invoke(this, new TemplateEventArgs(templateId)));
			// The role id fills DataSetInstanceRoleId, and OwningPartyId is passed as an explicit
			// zero.
			Proxy.On<int, int>("notifyAwaitingRsaDecryption", (dsiId, dsiRoleId) => BookmarkAwaitingRsaDecryption?.Invoke(this, new BookmarkEventArgs(dsiId, dsiRoleId, 0)));
		}
	}
}
