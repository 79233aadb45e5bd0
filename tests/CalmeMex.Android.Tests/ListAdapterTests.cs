using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using CalmeMex.Android.Activities;
using CalmeMex.Model.Common.V3Api.Authentication;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo;
using NUnit.Framework;

namespace CalmeMex.Android.Tests
{
    [TestFixture]
    public class UsersAdapterTests
    {
        [Test]
        public void ARowShowsTheAccountAndTheUsername()
        {
            var adapter = new UsersAdapter(new SelectUserActivity(), new List<UserAuthenticationCandidate>
            {
                new UserAuthenticationCandidate { SystemUserId = 7, AccountName = "Acme", Username = "alice" },
                new UserAuthenticationCandidate { SystemUserId = 9, AccountName = "Globex", Username = "alice.g" },
            });

            Assert.That(adapter.Count, Is.EqualTo(2));
            Assert.That(adapter[1].SystemUserId, Is.EqualTo(9));
            Assert.That(adapter.GetItemId(1), Is.EqualTo(1));

            View row = adapter.GetView(0, null, null);
            Assert.That(row.FindViewById<TextView>(Resource.Id.AccountNameTextView).Text, Is.EqualTo("Acme"));
            Assert.That(row.FindViewById<TextView>(Resource.Id.UsernameTextView).Text, Is.EqualTo("alice"));

            Assert.That(adapter.GetView(1, row, null), Is.SameAs(row));
            Assert.That(row.FindViewById<TextView>(Resource.Id.AccountNameTextView).Text, Is.EqualTo("Globex"));
            Assert.That(row.FindViewById<TextView>(Resource.Id.UsernameTextView).Text, Is.EqualTo("alice.g"));
        }

        [Test]
        public void ANewAdapterIsEmpty()
        {
            Assert.That(new UsersAdapter(new SelectUserActivity()).Count, Is.EqualTo(0));
        }
    }

    [TestFixture]
    public class DuoDevicesAdapterTests
    {
        private sealed class DuoStepActivity : AbstractAuthenticationStepActivity
        {
        }

        private DuoStepActivity _activity;
        private DuoDevicesAdapter _adapter;

        private static DuoDeviceListViewItem Device(string identifier, string name, params DuoDeviceOption[] options) =>
            new DuoDeviceListViewItem { Identifier = identifier, Name = name, Options = options.ToList() };

        [SetUp]
        public void SetUp()
        {
            _activity = new DuoStepActivity();
            _adapter = new DuoDevicesAdapter(_activity, new List<DuoDeviceListViewItem>
            {
                Device("DP1", "iPhone", DuoDeviceOption.Push, DuoDeviceOption.Text, DuoDeviceOption.Voice),
                Device("DP2", "Landline", DuoDeviceOption.Voice),
            });
        }

        [Test]
        public void ARowShowsTheDeviceAndOnlyTheButtonsOfItsOptions()
        {
            View phone = _adapter.GetView(0, null, null);
            Assert.That(phone.FindViewById<TextView>(Resource.Id.DeviceTextView).Text, Is.EqualTo("iPhone"));
            Assert.That(new[] { Resource.Id.PushButton, Resource.Id.TextButton, Resource.Id.CallButton }
                .Select(id => phone.FindViewById<Button>(id)).Select(b => (b.Visibility, b.Enabled)),
                Is.EqualTo(new[] { (ViewStates.Visible, true), (ViewStates.Visible, true), (ViewStates.Visible, true) }));
            Assert.That(_adapter[0].View, Is.SameAs(phone));

            View landline = _adapter.GetView(1, null, null);
            Assert.That(landline.FindViewById<TextView>(Resource.Id.DeviceTextView).Text, Is.EqualTo("Landline"));
            Assert.That(new[] { Resource.Id.PushButton, Resource.Id.TextButton, Resource.Id.CallButton }
                .Select(id => landline.FindViewById<Button>(id).Visibility),
                Is.EqualTo(new[] { ViewStates.Invisible, ViewStates.Invisible, ViewStates.Visible }));
        }

        [Test]
        public void EachButtonEmploysItsOptionForItsDevice()
        {
            View phone = _adapter.GetView(0, null, null);
            View landline = _adapter.GetView(1, null, null);

            phone.FindViewById<Button>(Resource.Id.PushButton).PerformClick();
            phone.FindViewById<Button>(Resource.Id.TextButton).PerformClick();
            landline.FindViewById<Button>(Resource.Id.CallButton).PerformClick();

            Assert.That(_activity.EmployedDeviceOptions, Is.EqualTo(new[]
            {
                (DuoDeviceOption.Push, "DP1"),
                (DuoDeviceOption.Text, "DP1"),
                (DuoDeviceOption.Voice, "DP2"),
            }));
        }

        [Test]
        public void DisablingAllButtonsDisablesTheShownRowsAndTheItems()
        {
            View phone = _adapter.GetView(0, null, null);

            _adapter.DisableAllButtons();

            Assert.That(new[] { Resource.Id.PushButton, Resource.Id.TextButton, Resource.Id.CallButton }
                .Select(id => phone.FindViewById<Button>(id).Enabled), Is.All.False);
            Assert.That(_adapter.Items.SelectMany(o => new[] { o.PushEnabled, o.TextEnabled, o.CallEnabled }), Is.All.False);

            // a row shown again keeps its buttons disabled
            _adapter.GetView(1, phone, null);
            Assert.That(phone.FindViewById<Button>(Resource.Id.CallButton).Enabled, Is.False);
        }
    }
}
