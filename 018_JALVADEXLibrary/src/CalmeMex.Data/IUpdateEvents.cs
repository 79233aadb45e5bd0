/*
 * Declares the notifications a client can subscribe to, with no SignalR types in the contract.
 * HubProxyUpdateEvents implements it over a hub proxy. LoggedOut carries no data, and every other
 * event carries only integer ids.
 */
using System;

namespace CalmeMex.Data { 
	// Signals sent by the server
	public interface IUpdateEvents {
		event EventHandler<BookmarkEventArgs> BookmarkOrWorkgroupAdded;
		event EventHandler<BookmarkEventArgs> BookmarkRemoved;
		event EventHandler<BookmarkEventArgs> BookmarkShareRemoved;
		event EventHandler<BookmarkEventArgs> BookmarkUpdated;
		event EventHandler<PermissionsEventArgs> PermissionsChanged;
		event EventHandler<SamlAppEventArgs> SamlAppAdded;
		event EventHandler<SamlAppEventArgs> SamlAppRemoved;
		event EventHandler<WorkgroupEventArgs> WorkgroupBookmarkAdded;
		event EventHandler<WorkgroupEventArgs> WorkgroupBookmarkRemoved;
		event EventHandler<WorkgroupEventArgs> WorkgroupRemoved;
		event EventHandler<TemplateEventArgs> TemplateAddedOrChanged;
		event EventHandler<TemplateEventArgs> TemplateRemoved;
		event EventHandler<BookmarkEventArgs> BookmarkAwaitingRsaDecryption;
		event EventHandler LoggedOut;
	}
}
