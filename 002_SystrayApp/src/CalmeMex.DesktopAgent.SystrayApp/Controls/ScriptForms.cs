using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalmeMex.DomainSpecificLanguages.DesktopScript;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.DesktopAgent.SystrayApp.Controls
{
    /// <summary>
    /// A script's InteractiveSelectBookmark: the user must pick the login for the app in front of them, from the bookmarks of its template
    /// (only those for the program named by RestrictTo, when given), with the script's message; it stays on top unless AllowBackgroundWindow
    /// </summary>
    public class ForcedCredentialSelectionForm : BookmarkChoiceForm
    {
        public ForcedCredentialSelectionForm(List<DesktopBookmarkModel> bookmarks, InteractiveSelectBookmarkOptions options, string restrictTo,
                                             string messageToUser, bool allowBackgroundWindow, IntPtr mainWindowHandle)
            : base("CalmeMex", string.IsNullOrWhiteSpace(messageToUser) ? "Choose the login to use:" : messageToUser,
                   bookmarks.Where(b => string.IsNullOrWhiteSpace(restrictTo)
                                        || (b.TargetProcessOrFilename ?? "").IndexOf(restrictTo, StringComparison.OrdinalIgnoreCase) >= 0),
                   TitleAndUser)
        {
            TopMost = !allowBackgroundWindow;
        }

        public DesktopBookmarkModel ChosenBookmark => Chosen;
    }

    /// <summary>
    /// Asks for the username and password of a bookmark that has none; OK writes them into the bookmark
    /// </summary>
    public class CredentialEntryForm : Form
    {
        private readonly DesktopBookmarkModel _bookmark;
        private readonly TextBox _username = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox _password = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };

        public CredentialEntryForm(DesktopBookmarkModel bookmark)
        {
            _bookmark = bookmark;
            Text = string.IsNullOrWhiteSpace(bookmark.Title) ? "CalmeMex" : bookmark.Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ClientSize = new Size(320, 150);
            Padding = new Padding(6);

            _username.Text = bookmark.Username ?? "";

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.Click += (s, e) =>
            {
                _bookmark.Username = _username.Text;
                _bookmark.Password = _password.Text;
            };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            // Dock Top stacks the last added first
            Controls.Add(_password);
            Controls.Add(new Label { Text = "Password", Dock = DockStyle.Top, Height = 20 });
            Controls.Add(_username);
            Controls.Add(new Label { Text = "Username", Dock = DockStyle.Top, Height = 20 });
            Controls.Add(buttons);
        }
    }

    /// <summary>
    /// Tells the user that an app's bookmark was brought up to date before its script runs, over the app's window
    /// </summary>
    public class BookmarkUpdateForm : Form
    {
        public BookmarkUpdateForm(string bookmarkTitle, OsEventDetails eventDetails)
        {
            Text = "CalmeMex";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(320, 90);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = ok;
            Controls.Add(new Label { Text = $"\"{bookmarkTitle}\" was updated.", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Controls.Add(ok);

            Rectangle appBounds = Rectangle.Empty;
            try
            {
                appBounds = Win32Helper.GetApplicationBounds(eventDetails.hApplicationWindow);
            }
            catch (Exception)
            {
                // the app's window has gone: centre on the screen
            }

            if (appBounds.Width > 0 && appBounds.Height > 0)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(appBounds.Left + (appBounds.Width - Width) / 2, appBounds.Top + (appBounds.Height - Height) / 2);
            }
            else
            {
                StartPosition = FormStartPosition.CenterScreen;
            }
        }
    }
}
