/*
 * Binds a list of Duo devices to rows that have push, text and call buttons, and sends each button
 * press to the activity's EmployDeviceOption along with the device identifier. Each row's enabled
 * flags are stored on the item. GetView reapplies them on every bind, and DisableAllButtons turns
 * them off both in the items and in the views last bound to them. Click handlers are attached once
 * per inflated view. The device identifier travels in a tag on each button, which is rewritten
 * whenever that option is offered.
 */
using System.Collections.Generic;
using A = Android;
using AW = Android.Widget;
using Android.Graphics;
using V = Android.Views;
using AC = Android.Content;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo;
using CalmeMex.Android.Activities;

namespace CalmeMex.Android
{
    public class DuoDevicesAdapter : AW.BaseAdapter<DuoDeviceListViewItem>
    {
        private readonly AbstractAuthenticationStepActivity _context;

        /// <summary>
        /// Count, the indexer and GetView read this list directly. The setter only stores the list,
        /// so replacing it raises no change notification here.
        /// </summary>
        public IList<DuoDeviceListViewItem> Items { get; set; }

        public DuoDevicesAdapter(AbstractAuthenticationStepActivity context)
            : this(context, new List<DuoDeviceListViewItem>())
        {
        }

        public DuoDevicesAdapter(AbstractAuthenticationStepActivity context, IList<DuoDeviceListViewItem> items)
        {
            _context = context;

            Items = items;
        }

        /*
         * Methods
         */

        public override DuoDeviceListViewItem this[int position]
        {
            get
            {
                return Items[position];
            }
        }

        public override int Count
        {
            get
            {
                return Items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The row id is just the position, so an id names a slot in the list and not a
            // particular device.
            return position;
        }

        public override V.View GetView(int position, V.View convertView, V.ViewGroup parent)
        {
            // Handlers are added only to freshly inflated views. A recycled convertView already
            // carries them, and adding them again would call EmployDeviceOption more than once per
            // tap.
            var addClickHandlers = false;

            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.DuoDeviceView, null);

                addClickHandlers = true;
            }

            var deviceTextView = convertView.FindViewById<AW.TextView>(Resource.Id.DeviceTextView);
            var pushButton = convertView.FindViewById<AW.Button>(Resource.Id.PushButton);
            var textButton = convertView.FindViewById<AW.Button>(Resource.Id.TextButton);
            var callButton = convertView.FindViewById<AW.Button>(Resource.Id.CallButton);

            if (addClickHandlers)
            {
                pushButton.Click += PushButton_Click;
                textButton.Click += TextButton_Click;
                callButton.Click += CallButton_Click;
            }

            var item = Items[position];

            // Remembers which view currently shows this item, so DisableAllButtons can reach it
            // without a rebind.
            item.View = convertView;

            // Enabled state comes from the item, not the view, so a recycled view takes on the
            // correct state for its new item.
            pushButton.Enabled = item.PushEnabled;
            textButton.Enabled = item.TextEnabled;
            callButton.Enabled = item.CallEnabled;

            deviceTextView.Text = item.Name;

            if (item.Options.Contains(DuoDeviceOption.Push))
            {
                // The tag key is the button's own id, and the matching click handler reads the
                // same key to get the device identifier.
                pushButton.SetTag(Resource.Id.PushButton, item.Identifier);

                pushButton.Visibility = V.ViewStates.Visible;
            }
            else
            {
                // Invisible rather than Gone, so the other buttons keep their positions. A hidden
                // button may keep a tag from an earlier item, but an invisible view receives no
                // taps.
                pushButton.Visibility = V.ViewStates.Invisible;
            }

            if (item.Options.Contains(DuoDeviceOption.Text))
            {
                textButton.SetTag(Resource.Id.TextButton, item.Identifier);

                textButton.Visibility = V.ViewStates.Visible;
            }
            else
            {
                textButton.Visibility = V.ViewStates.Invisible;
            }

            if (item.Options.Contains(DuoDeviceOption.Voice))
            {
                callButton.SetTag(Resource.Id.CallButton, item.Identifier);

                callButton.Visibility = V.ViewStates.Visible;
            }
            else
            {
                callButton.Visibility = V.ViewStates.Invisible;
            }

            return convertView;
        }

        private async void PushButton_Click(object sender, System.EventArgs e)
        {
            // sender is the tapped button, and its tag holds the identifier of the device bound to
            // that row at the last GetView.
            var deviceIdentifier = (string)(sender as V.View).GetTag(Resource.Id.PushButton);

            await _context.EmployDeviceOption(DuoDeviceOption.Push, deviceIdentifier);
        }

        private async void TextButton_Click(object sender, System.EventArgs e)
        {
            var deviceIdentifier = (string)(sender as V.View).GetTag(Resource.Id.TextButton);

            await _context.EmployDeviceOption(DuoDeviceOption.Text, deviceIdentifier);
        }

        private async void CallButton_Click(object sender, System.EventArgs e)
        {
            var deviceIdentifier = (string)(sender as V.View).GetTag(Resource.Id.CallButton);

            await _context.EmployDeviceOption(DuoDeviceOption.Voice, deviceIdentifier);
        }

        /// <summary>
        /// Sets all three flags to false on every item, so later binds show disabled buttons, and
        /// disables the buttons in each item's last-bound view straight away. Items that were never
        /// bound have a null View, so only their flags change.
        /// </summary>
        public void DisableAllButtons()
        {
            foreach (var item in Items)
            {
                item.PushEnabled = false;
                item.TextEnabled = false;
                item.CallEnabled = false;

                var view = item.View;

                if (view != null)
                {
                    int[] buttonIds = { Resource.Id.PushButton, Resource.Id.TextButton, Resource.Id.CallButton };

                    foreach (var id in buttonIds)
                        view.FindViewById<AW.Button>(id).Enabled = false;
                }
            }
        }
    }
}
