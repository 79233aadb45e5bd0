/*
 * Adds display helpers to a web bookmark, all computed on each read and excluded from JSON. A name
 * is chosen from the title, the host or the raw URL, and a short badge label and a palette colour
 * are derived from it. The parsed Location drives the host-based values and the favicon address.
 * When a lock flag is set, the username is masked.
 */
using System;
using CalmeMex.Model.Common.Bookmarks;
using Newtonsoft.Json;

namespace CalmeMex.Common.Models
{
	public class Bookmark : WebBookmarkModel
	{
		/// <summary>
		/// The palette is indexed by a hash modulo its eight entries, so the same host always gets
		/// the same colour.
		/// </summary>
		public static readonly string[] Colours = new[]
		{
			"#421aa8", "#2289e1", "#002967", "#028594", "#1e2833", "#024574", "#565e6c", "#2d9dc5",
		};

		[JsonIgnore]
		public string BackgroundColourOrWhite
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(BackgroundColour))
				{
					return BackgroundColour;
				}

				return "#ffffff";
			}
		}

		[JsonIgnore]
		public string BadgeColour
		{
			get
			{
				if (Location != null)
				{
					// Example: host "ab" hashes to 'a'*0 + 'b'*1 = 98, and 98 % 8 = 2 selects
					// "#002967".
					return Colours[Hash(Location.Host) % Colours.Length];
				}

				return Colours[Hash(DisplayName) % Colours.Length];
			}
		}

		[JsonIgnore]
		public string BadgeText
		{
			get
			{
				if (string.IsNullOrWhiteSpace(DisplayName))
					return string.Empty;

				string[] words = DisplayName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

				switch (words.Length)
				{
					case 1:
						// A single word keeps up to three letters in its own case, so "Mail" gives
						// "Mai"; two or more words give upper-cased initials of the first two or
						// three, so "online bank" gives "OB".
						return words[0].Substring(0, Math.Min(3, words[0].Length));
					case 2:
						return (words[0].Substring(0, 1) + words[1].Substring(0, 1)).ToUpperInvariant();
					default:
						return (words[0].Substring(0, 1) + words[1].Substring(0, 1) + words[2].Substring(0, 1)).ToUpperInvariant();
				}
			}
		}

		[JsonIgnore]
		public string DisplayName
		{
			get
			{
				string url;

				if (string.IsNullOrWhiteSpace(Title))
				{
					if (Location != null)
					{
						string host = Location.Host;

						if (host.StartsWith("www."))
						{
							url = host.Substring(host.IndexOf('.') + 1);
						}
						else
						{
							url = host;
						}
					}
					else
					{
						url = URL;
					}
				}
				else
				{
					url = Title;
				}

				// Falls back to "Unknown", so DisplayName is never empty.
				if (string.IsNullOrWhiteSpace(url))
				{
					url = "Unknown";
				}
				else
				{
					url = url.Trim();
				}

				return url;
			}
		}

		[JsonIgnore]
		public Uri Favicon
		{
			get
			{
				if (Location != null)
				{
					return new Uri("https://app.vault.example/Content/DomainImages/" + Location.Host + "/tile.png", UriKind.Absolute);
				}

				return null;
			}
		}

		[JsonIgnore]
		public Uri Location
		{
			get
			{
				// Null for a relative, empty or unparsable URL, which sends the other properties
				// to their non-host fallbacks.
				if (Uri.TryCreate(URL, UriKind.Absolute, out Uri uri))
				{
					return uri;
				}

				return null;
			}
		}

		[JsonIgnore]
		public string ProtectedUsername
		{
			get
			{
				// BookmarkPassword is tested first, so a bookmark locked both ways shows
				// "(locked)".
				if (LockedBy.HasFlag(Model.Common.Bookmarks.BookmarkLockMethod.BookmarkPassword))
				{
					return "(locked)";
				}

				if (LockedBy.HasFlag(Model.Common.Bookmarks.BookmarkLockMethod.AccountAppAccessPolicy))
				{
					return "(locked by access policy)";
				}

				return Username;
			}
		}

		/// <summary>
		/// Sums each character code times its index, so the first character never counts; int
		/// overflow wraps when unchecked, and the cast to uint keeps the result non-negative for
		/// the modulo.
		/// </summary>
		private uint Hash(string s)
		{
			if (s == null)
			{
				return 0;
			}
			else
			{
				int result = 0;

				for (int i = 0; i < s.Length; ++i)
				{
					result += s[i] * i;
				}

				return (uint)result;
			}
		}
	}
}
