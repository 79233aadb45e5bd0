/*
 * Picks the non-SAML bookmarks that match a URL: by exact authority when the URL is absolute,
 * otherwise by treating the input as a host or domain name.
 */
using CalmeMex.Model.Common.Bookmarks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalmeMex.IE.SsoBho.Background
{
	public static class BookmarksListExtensions
	{
		public static List<BookmarkDataModel> GetBookmarksForDomain(this IEnumerable<BookmarkDataModel> bookmarksList, string url)
		{
			List<BookmarkDataModel> responseModel = new List<BookmarkDataModel>();

			responseModel.AddRange(bookmarksList.GetBookmarksForUrl(url));

			return responseModel;
		}

		public static List<BookmarkDataModel> GetBookmarksForUrl(this IEnumerable<BookmarkDataModel> bookmarksList, string url)
		{
			// Authority includes any non-default port; key status 100 is skipped, and only the
			// first bookmark per DataSetInstanceId is kept.
			if(Uri.TryCreate(url, UriKind.Absolute, out Uri wantedUri))
			{
				try
				{
					return bookmarksList
							.Where(x => !x.IsSaml && CompareAuthority(wantedUri, x.URL) && x.KeyStatusId != 100)
							.GroupBy(x => x.DataSetInstanceId)
							.Select(group => group.First())
							.ToList();
				}
				catch
				{
					return new List<BookmarkDataModel>();
				}
			}

			// This path neither deduplicates nor filters key status.
			return bookmarksList
				.Where(x => !x.IsSaml && CompareStringHostOrDomain(url, x.URL))
				.ToList();
		}

		public static bool CompareStringHostOrDomain(string hostOrDomain, string url)
		{
			// For "example.com", host "a.example.com" matches through the dot suffix, but
			// "badexample.com" does not.
			return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Host == hostOrDomain || uri.Host.EndsWith("." + hostOrDomain) || hostOrDomain == uri.Authority);
		}

		public static string GetAuthority(string url)
		{
			// A failed parse leaves uri null, giving "".
			Uri.TryCreate(url, UriKind.Absolute, out Uri uri);

			if (uri != null)
			{
				return uri.Authority;
			}

			return "";
		}

		public static bool CompareAuthority(Uri wanted, string compare)
		{
			Uri.TryCreate(compare, UriKind.Absolute, out Uri uri);

			return uri != null && (uri.Authority == wanted.Authority);
		}
	}
}
