/*
 * Filters bookmark lists down to the bookmarks that belong to a given site. GetBookmarksForUrl
 * does the matching that the other two methods build on. It picks one of two comparison helpers,
 * depending on whether the input parses as an absolute URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalmeMex.IE.SsoBho
{
  public static class BookmarksListExtensions
  {
    /// <summary>
    /// Set the LoggedIn Status on the bookmarks with the same URL
    /// </summary>
    /// <param name="bookmarksList"></param>
    /// <param name="bookmarkDataModel"></param>
    public static void SetBookmarkLoggedIn(this IEnumerable<BookmarkDataModel> bookmarksList, BookmarkDataModel bookmarkDataModel)
    {
      var matches = bookmarksList.GetBookmarksForUrl(bookmarkDataModel.URL);
      foreach (var match in matches)
      {
        // Every bookmark for the URL is written, so only the one with the same DataSetInstanceId
        // becomes true and the rest are reset to false.
        match.LoggedIn = match.DataSetInstanceId == bookmarkDataModel.DataSetInstanceId;
      }
    }
    public static List<BookmarkDataModel> GetBookmarksForDomains(this IEnumerable<BookmarkDataModel> bookmarksList, List<string> urls)
    {
      var bookmarks = new List<BookmarkDataModel>();
      foreach (var url in urls)
      {
        // Results are not de-duplicated across urls, so a bookmark matching two entries is added
        // twice.
        bookmarks.AddRange(bookmarksList.GetBookmarksForUrl(url));
      }
      return bookmarks;
    }
    public static List<BookmarkDataModel> GetBookmarksForUrl(this IEnumerable<BookmarkDataModel> bookmarksList, string url)
    {
      Uri wantedUri;
      if (Uri.TryCreate(url, UriKind.Absolute, out wantedUri))
      {
        try
        {
          // For an absolute URL the authority must match exactly, SAML and missing-key bookmarks
          // are dropped, and one bookmark is kept per DataSetInstanceId.
          return bookmarksList.Where(x=> !x.IsSaml && CompareAuthority(wantedUri, x.URL) && x.KeyStatusId != (int)Api.KeyStatusEnum.Missing).GroupBy(x => x.DataSetInstanceId).Select(group => @group.First()).ToList();
        }
        catch
        {
          return new List<BookmarkDataModel>();
        }
      }
      // Input that is not absolute, such as a bare "example.com", takes the looser host-or-domain
      // test, with no key-status filter or grouping.
      return bookmarksList.Where(x => !x.IsSaml && CompareStringHostOrDomain(url, x.URL)).ToList();
    }
    public static bool CompareStringHostOrDomain(string hostOrDomain, string url)
    {
      Uri uri;
      // With hostOrDomain "example.com", host "login.example.com" matches through EndsWith, while
      // "badexample.com" does not, because of the leading dot.
      return Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Host == hostOrDomain || uri.Host.EndsWith("." + hostOrDomain) || hostOrDomain == uri.Authority);
    }
    public static bool CompareAuthority(Uri wanted, string compare)
    {
      Uri test;
      Uri.TryCreate(compare, UriKind.Absolute, out test);
      return test != null && test.Authority == wanted.Authority;
    }
  }
}
