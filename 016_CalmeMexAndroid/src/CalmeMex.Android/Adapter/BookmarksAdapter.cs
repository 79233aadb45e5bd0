/*
 * Binds bookmarks to rows showing a name, a protected username, a coloured badge or favicon, and
 * an info button. It also acts as a section indexer keyed by the first character of each display
 * name. Setting Items rebuilds the letter-to-first-position map and the section array together,
 * and the three indexer methods read both. A tap on a row or on its info button passes the
 * bookmark at the tagged position to the activity's UseBookmark, with a different audit action for
 * each.
 */
using A = Android;
using AW = Android.Widget;
using System;
using System.Collections.Generic;
using AG = Android.Graphics;
using V = Android.Views;
using AC = Android.Content;
using CalmeMex.Common.Models;
using CalmeMex.Android.Activities;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common.Extensions;
using Java.Lang;
using Square.Picasso;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.Android
{
	public class BookmarksAdapter : AW.BaseAdapter<Bookmark>, AW.ISectionIndexer
	{
		/// <summary>
		/// Maps each first character to the index of the first item that starts with it. Characters
		/// are compared exactly, so 'a' and 'A' form separate sections.
		/// </summary>
		private readonly Dictionary<char, int> _alphaIndex = new Dictionary<char, int>();

		private readonly BookmarksActivity _context;

		private IList<Bookmark> _items;
		/// <summary>
		/// The map's keys copied into an array, which gives each section the index used by
		/// GetSections and GetPositionForSection.
		/// </summary>
		private char[] _sections;

		public IList<Bookmark> Items
		{
			get
			{
				return _items;
			}

			set
			{
				_items = value;

				// A null list leaves the previous index and sections unchanged.
				if (_items is not null)
				{
					_alphaIndex.Clear();

					for (var i = 0; i < _items.Count; i++)
					{
						var letter = _items[i].DisplayName[0];

						// Only the first occurrence of each letter is recorded, so for a list
						// sorted by name each entry points at the start of that letter's run.
						if (!_alphaIndex.ContainsKey(letter))
							_alphaIndex.Add(letter, i);
					}

					_sections = new char[_alphaIndex.Keys.Count];
					_alphaIndex.Keys.CopyTo(_sections, 0);
				}
			}
		}

		public BookmarksAdapter(BookmarksActivity context)
			: this(context, new List<Bookmark>())
		{
		}

		public BookmarksAdapter(BookmarksActivity context, IList<Bookmark> items)
		{
			_context = context;

			Items = items;
		}

		/*
		 * Methods
		 */

		public override Bookmark this[int position]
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
			return position;
		}

		public override V.View GetView(int position, V.View convertView, V.ViewGroup parent)
		{
			var bookmark = Items[position];

			AW.Button InfoButton;

			if (convertView == null)
			{
				convertView = _context.LayoutInflater.Inflate(Resource.Layout.BookmarkView, null);

				// Handlers are attached only when a view is inflated. The position tags set below
				// on every bind tell those handlers which item a recycled view now shows.
				InfoButton = convertView.FindViewById<AW.Button>(Resource.Id.InfoButton);

				convertView.Click += View_Click;
				InfoButton.Click += InfoButton_Click;
			}

			var displayNameTextView = convertView.FindViewById<AW.TextView>(Resource.Id.TitleText);
			var protectedUsernameTextView = convertView.FindViewById<AW.TextView>(Resource.Id.SubtitleText);
			var faviconView = convertView.FindViewById<AW.ImageView>(Resource.Id.FaviconView);
			var badgeTextView = convertView.FindViewById<AW.TextView>(Resource.Id.BadgeText);
			var backgroundLayout = convertView.FindViewById<AW.TextView>(Resource.Id.Background);

			InfoButton = convertView.FindViewById<AW.Button>(Resource.Id.InfoButton);

			convertView.SetTag(Resource.Id.InfoButton, position);
			InfoButton.SetTag(Resource.Id.InfoButton, position);

			displayNameTextView.Text = bookmark.DisplayName;
			protectedUsernameTextView.Text = bookmark.ProtectedUsername;
			badgeTextView.SetBackgroundColor(AG.Color.ParseColor(bookmark.BadgeColour));
			badgeTextView.Text = bookmark.BadgeText;
			badgeTextView.Visibility = V.ViewStates.Visible;
			backgroundLayout.SetBackgroundColor(AG.Color.ParseColor(bookmark.BackgroundColourOrWhite));

			// Reset on every bind so a recycled row does not keep the previous bookmark's favicon.
			// The callback given to Into shows the favicon and hides the badge once the image has
			// loaded.
			faviconView.Visibility = V.ViewStates.Gone;

			var uri = bookmark.Favicon;

			if (uri is not null)
			{
				Picasso.With(_context)
					.Load(uri.ToString())
					.NoFade()
					.Into(faviconView, () =>
					{
						faviconView.Visibility = V.ViewStates.Visible;
						badgeTextView.Visibility = V.ViewStates.Invisible;
					});
			}

			/*
			 * SAML bookmarks CANNOT have their user information retrieved
			 */
			InfoButton.Enabled = !bookmark.IsSaml;
			// Visibility follows Enabled, so the button is hidden exactly when it is disabled.
			InfoButton.Visibility = InfoButton.Enabled ? V.ViewStates.Visible : V.ViewStates.Invisible;

			return convertView;
		}

		private void View_Click(object s, EventArgs e)
		{
			// The row carries its position under the InfoButton id key, the same key used on the
			// button itself.
			var position = (int)(s as V.View).GetTag(Resource.Id.InfoButton);
			_context.UseBookmark(Items[position], AuditAction.PASSWORD_COPIED).ConfigureAwait(continueOnCapturedContext: false);
		}

		private void InfoButton_Click(object s, EventArgs e)
		{
			var position = (int)(s as V.View).GetTag(Resource.Id.InfoButton);
			_context.UseBookmark(Items[position], AuditAction.INFO_RETRIEVED).ConfigureAwait(continueOnCapturedContext: false);
		}

		public int GetPositionForSection(int sectionIndex)
		{
			// Returns the first item position for the section's character. A sectionIndex outside
			// _sections throws.
			return _alphaIndex[_sections[sectionIndex]];
		}

		/// <summary>
		/// Returns the last section whose first position is at or below position, or 0 if none is.
		/// Example: for items Apple, Avocado, Banana and Cherry with sections A, B and C (first
		/// positions 0, 2 and 3), position 2 passes sections 0 and 1, section 2 ends the loop, and
		/// the result is 1.
		/// </summary>
		public int GetSectionForPosition(int position)
		{
			// Iterate the sections array and see if the character is there
			// Take into consideration that there might not be any items for the section
			// Return the first match

			var prevLetter = 0;

			for (var i = 0; i < _sections.Length; i++)
			{
				var thisLetter = GetPositionForSection(i);

				if (thisLetter > position)
					break;

				prevLetter = i;
			}

			return prevLetter;
		}

		public Java.Lang.Object[] GetSections()
		{
			// Wraps each character as a Java string in the same order as _sections, so the indexes
			// match those of the other two indexer methods.
			var sections = new Java.Lang.Object[_sections.Length];

			for (var i = 0; i < _sections.Length; i++)
				sections[i] = new Java.Lang.String($"{_sections[i]}");

			return sections;
		}
	}
}
