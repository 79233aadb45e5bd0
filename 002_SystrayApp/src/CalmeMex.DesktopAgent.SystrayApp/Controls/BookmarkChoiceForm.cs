using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.DesktopAgent.SystrayApp.Controls
{
    /// <summary>
    /// A small dialog: a message, a list of bookmarks to choose from, OK and Cancel. The choice forms of the script flow build on it.
    /// </summary>
    public abstract class BookmarkChoiceForm : Form
    {
        private readonly ListBox _choices = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        protected BookmarkChoiceForm(string caption, string message, IEnumerable<DesktopBookmarkModel> bookmarks, Func<DesktopBookmarkModel, string> describe)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 240);

            foreach (var bookmark in bookmarks)
                _choices.Items.Add(new Choice(bookmark, describe(bookmark)));
            if (_choices.Items.Count > 0)
                _choices.SelectedIndex = 0;
            _choices.DoubleClick += (s, e) => Accept();

            var ok = new Button { Text = "OK", DialogResult = DialogResult.None };
            ok.Click += (s, e) => Accept();
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(_choices);
            Controls.Add(new Label { Text = message, Dock = DockStyle.Top, Height = 40, Padding = new Padding(6) });
            Controls.Add(buttons);
        }

        /// <summary>
        /// The selected item when the user pressed OK; null after Cancel
        /// </summary>
        protected DesktopBookmarkModel Chosen { get; private set; }

        private void Accept()
        {
            Chosen = (_choices.SelectedItem as Choice)?.Bookmark;
            if (Chosen is null)
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        private sealed class Choice
        {
            public Choice(DesktopBookmarkModel bookmark, string text)
            {
                Bookmark = bookmark;
                Text = text;
            }

            public DesktopBookmarkModel Bookmark { get; }

            public string Text { get; }

            public override string ToString() => Text;
        }

        protected static string TitleAndUser(DesktopBookmarkModel bookmark)
        {
            string title = string.IsNullOrWhiteSpace(bookmark.Title) ? $"Bookmark/app {bookmark.DataSetInstanceId}" : bookmark.Title;
            return string.IsNullOrWhiteSpace(bookmark.Username) ? title : $"{title} ({bookmark.Username})";
        }
    }

    /// <summary>
    /// Asks which of several apps (templates) a launched program is, when bookmarks of more than one match it
    /// </summary>
    public class DesktopTemplateSelectorForm : BookmarkChoiceForm
    {
        public DesktopTemplateSelectorForm(List<DesktopBookmarkModel> bookmarks)
            : base("CalmeMex", "Which app is this?",
                   bookmarks.GroupBy(b => b.DataSetInstanceTemplateId).Select(g => g.First()),
                   b => b.Template?.Name ?? b.TemplateName ?? b.Title)
        {
        }

        public int? ChosenTemplateId => Chosen?.DataSetInstanceTemplateId;
    }

    /// <summary>
    /// Asks which bookmark's login to use for an app
    /// </summary>
    public class CredentialSelectionForm : BookmarkChoiceForm
    {
        public CredentialSelectionForm(List<DesktopBookmarkModel> bookmarks)
            : base("CalmeMex", "Choose the login to use:", bookmarks, TitleAndUser)
        {
        }

        public DesktopBookmarkModel ChosenBookmark => Chosen;
    }
}
