/*
 * Wraps an LDAP search result entry and decodes each of its attributes into a
 * DecodedDirectoryAttribute once, at construction. Callers then look up decoded values by
 * attribute name through the indexer, while the raw entry stays available.
 */
#region using

using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using CalmeMex.ActiveDirectory.EventMonitor.Business;

#endregion

namespace CalmeMex.ActiveDirectory.EventMonitor
{
    public class SearchResultEntryFacade
    {
        public SearchResultEntry SearchResultEntry { get; }

        public SearchResultEntryFacade(SearchResultEntry searchResultEntry)
        {
            SearchResultEntry = searchResultEntry;
            DistinguishedName = searchResultEntry.DistinguishedName;

            DecodedDirectoryAttributes = new List<DecodedDirectoryAttribute>();
            // If Values is null, the attribute list simply stays empty.
            if (searchResultEntry.Attributes.Values != null)
            {
                foreach (DirectoryAttribute searchResultAttribute in searchResultEntry.Attributes.Values)
                {
                    DecodedDirectoryAttributes.Add(new DecodedDirectoryAttribute(searchResultAttribute));
                }
            }
        }

        public DecodedDirectoryAttribute this[string name]
        {
            // The name match is exact and case-sensitive; it returns null when no attribute
            // matches and the first one when several share the name.
            get { return DecodedDirectoryAttributes.FirstOrDefault(x => x.Name == name); }
            set
            {
                var existingDecodedAttribute = DecodedDirectoryAttributes.FirstOrDefault(x => x.Name == name);
                // Replacing removes the match and appends the new value at the end, so list order
                // changes.
                if (existingDecodedAttribute != null)
                {
                    DecodedDirectoryAttributes.Remove(existingDecodedAttribute);
                    DecodedDirectoryAttributes.Add(value);
                }
                else
                {
                    DecodedDirectoryAttributes.Add(value);
                }
            }
        }

        public List<DecodedDirectoryAttribute> DecodedDirectoryAttributes { get; }

        public string DistinguishedName { get; set; }


    }
}
