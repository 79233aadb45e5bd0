/*
 * Shows one Duo device as a single table row: its name in a wide first column, then Push, Text and
 * Call buttons, each visible only when the device's option list includes the matching method. A
 * click on any button raises DuoDeviceSelected with the device identifier kept at construction and
 * the option tied to that button, so a listener learns both the device and the chosen method.
 * DuoDeviceEventArgs carries that pair as read-only properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo;

namespace CalmeMex.ActiveDirectory.Connector.Management.App
{
    public class DuoDeviceControl : TableLayoutPanel
    {
        // Delegate
        public delegate void DuoDeviceSelectedEventHandler(object sender, DuoDeviceEventArgs e);

        // Event
        public event DuoDeviceSelectedEventHandler DuoDeviceSelected;

        // Variables
        private readonly string _deviceIdentifier;
        private readonly Label _deviceName;
        private readonly Button _pushButton;
        private readonly Button _textButton;
        private readonly Button _callButton;

        public DuoDeviceControl(DuoDevice duoDevice)
        {
            // Settings
            AutoSize = true;
            ColumnCount = 4;
            // The defaults are cleared so exactly four styles line up with ColumnCount; percent
            // styles are shared out relative to each other, so the three button columns get equal
            // widths beside the wider name column.
            this.ColumnStyles.Clear();
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16));  // Largura da coluna ajustada para 16%
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16));
            RowCount = 1;

            // Only the identifier is kept for later events; duoDevice and its Options must not be
            // null, since both are dereferenced in this constructor.
            _deviceIdentifier = duoDevice.Identifier;

            // Device Name
            _deviceName = new Label
            {
                Dock = DockStyle.Fill,
                Text = duoDevice.Name,
                TextAlign = ContentAlignment.MiddleLeft
            };

            // Push Button
            _pushButton = new Button
            {
                Height = 23,
                Text = "Push",
                Visible = duoDevice.Options.Contains(DuoDeviceOption.Push)  // Show button if device supports push
            };
            _pushButton.Click += _pushButton_Click;

            // Text Button
            _textButton = new Button
            {
                Height = 23,
                Text = "Text",
                Visible = duoDevice.Options.Contains(DuoDeviceOption.Sms)  // Show button if device supports text
            };
            _textButton.Click += _textButton_Click;

            // Call Button
            _callButton = new Button
            {
                Height = 23,
                Text = "Call",
                Visible = duoDevice.Options.Contains(DuoDeviceOption.Phone)  // Show button if device supports call
            };
            _callButton.Click += _callButton_Click;

            // Add controls to this table layout panel
            Controls.Add(_deviceName, 0, 0);
            // Cells follow the column styles: the name sits in column 0 and the buttons in columns
            // 1 to 3 of the single row.
            Controls.Add(_pushButton, 1, 0);
            Controls.Add(_textButton, 2, 0);
            Controls.Add(_callButton, 3, 0);
        }

        private void _pushButton_Click(object sender, EventArgs e)
        {
            // The sender passed on is the clicked Button, not this panel, and the null-conditional
            // call skips raising when no one has subscribed.
            DuoDeviceSelected?.Invoke(sender, new DuoDeviceEventArgs(_deviceIdentifier, DuoDeviceOption.Push));
        }

        private void _textButton_Click(object sender, EventArgs e)
        {
            DuoDeviceSelected?.Invoke(sender, new DuoDeviceEventArgs(_deviceIdentifier, DuoDeviceOption.Sms));
        }

        private void _callButton_Click(object sender, EventArgs e)
        {
            DuoDeviceSelected?.Invoke(sender, new DuoDeviceEventArgs(_deviceIdentifier, DuoDeviceOption.Phone));
        }
    }

    /// <summary>
    /// The private setters are only assigned in the constructor, so a listener gets a fixed
    /// identifier and option pair.
    /// </summary>
    public class DuoDeviceEventArgs : EventArgs
    {
        public string Identifier { get; private set; }

        public DuoDeviceOption Option { get; private set; }

        public DuoDeviceEventArgs(string identifier, DuoDeviceOption option)
        {
            Identifier = identifier;
            Option = option;
        }
    }
}
