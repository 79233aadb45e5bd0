/*
 * Holds one bookmark record exported from V2 for import into V3, with lower-case property names
 * and a tags string derived from tags_array.
 */
using System.Collections.Generic;
using System.Linq;

// ReSharper disable InconsistentNaming
namespace CalmeMex.Model.Common.V3Api.OldB2BMigration
{
    /// <summary>
    /// This class is used to export bookmark's from V2 for import to V3
    /// </summary>
    public class OldB2BBookmarkModel
    {
        public string AdminEncryptionKey { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string notes { get; set; }
        public string path { get; set; }
        public string domain { get; set; }
        public string port { get; set; }
        public string protocol { get; set; }
        public string title { get; set; }
        public List<string> tags_array { get; set; }
        public string tags
        {
            get
            {
                // A null or empty list yields null rather than an empty string; otherwise the
                // entries are joined with single spaces, so ["work", "vpn"] becomes "work vpn".
                if (tags_array == null || !tags_array.Any()) return null;
                return string.Join(" ", tags_array);
            }
        }
        public int? owner { get; set; }
        public int bookmark_id { get; set; }
        public bool deleted { get; set; }
        public List<int> BookmarkSharees { get; set; }
    }
}
