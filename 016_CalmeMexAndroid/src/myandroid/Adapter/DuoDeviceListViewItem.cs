/*
 * Extends a Duo device with per-button enabled flags, all true when constructed, and the row view
 * it was last bound to. DuoDevicesAdapter reads these flags when binding and sets them false in
 * DisableAllButtons.
 */
using A = Android;
using V = Android.Views;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo;

namespace CalmeMex.Android
{
    public class DuoDeviceListViewItem : DuoDevice
    {
        public bool PushEnabled { get; set; }
        public bool TextEnabled { get; set; }
        public bool CallEnabled { get; set; }

        public V.View View { get; set; }

        public DuoDeviceListViewItem()
        {
            this.PushEnabled = true;
            this.TextEnabled = true;
            this.CallEnabled = true;
        }
    }
}
