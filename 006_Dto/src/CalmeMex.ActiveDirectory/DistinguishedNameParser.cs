/*
 * Splits a distinguished name into ordered type/value pairs, rebuilds a domain name or parent DN
 * from those pairs, and escapes DN values. The string constructor runs GetAttributes to fill RDNs,
 * and DomainName and ParentDn read RDNs, so they depend on that list being filled.
 * EscapeDistinguishedName runs GetAttributes too, then passes each value through
 * EscapeAttributeValue. Parsing never unescapes, so values keep any backslashes they already had.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalmeMex.ActiveDirectory
{
    public class DistinguishedNameParser
    {
        /// <summary>
        /// Types are matched case-sensitively, so a lowercase prefix such as cn is not known and
        /// its piece is folded into the previous value.
        /// </summary>
        private static readonly string[] KnownAttributes = { "DC", "CN", "OU", "O", "STREET", "L", "ST", "C", "UID" };
        /// <summary>
        /// The backslash must come first; escaping it later would double the backslashes already
        /// added for the other entries.
        /// </summary>
        private static readonly string[] StringsToEscape = { "\\", ",", "+", "\"", "<", ">", ";", "#" };
        private static readonly char[] CharactersToEscape = { '=', '/', '*', '(', ')' };

        public string DN { get; private set; }
        public List<Rdn> RDNs { get; set; }

        /// <summary>
        /// Joins the DC values with dots, e.g. CN=Bob,OU=Sales,DC=corp,DC=local gives corp.local
        /// after the trailing dot is removed; with no DC values the Remove call throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string DomainName
        {
            get
            {
                var name = new StringBuilder();
                foreach (var rdn in RDNs)
                {
                    if (rdn.AttributeType == "DC")
                    {
                        name.Append(rdn.Value + ".");
                    }
                }
                name.Remove(name.Length - 1, 1);
                return name.ToString();
            }
        }

        public string ParentDn
        {
            get
            {
                // A lone RDN, or one sitting directly above the DC parts, yields null; otherwise
                // the first RDN is dropped, e.g. CN=Bob,OU=Sales,DC=corp gives OU=Sales,DC=corp.
                if (RDNs.Count == 1 || RDNs[1].AttributeType == "DC")
                    return null;

                var name = new StringBuilder();
                for (var x = 1; x < RDNs.Count; x++)
                {
                    name.Append(RDNs[x].AttributeType + "=" + RDNs[x].Value + (x < RDNs.Count - 1 ? "," : ""));
                }
                return name.ToString();
            }
        }

        public DistinguishedNameParser()
        {
            RDNs = new List<Rdn>();
        }

        public DistinguishedNameParser(string dn)
        {
            if (String.IsNullOrEmpty(dn))
                throw new ArgumentNullException("dn", "DN must not be null or empty");
            DN = dn;
            RDNs = new List<Rdn>();
            var rdns = GetAttributes(dn);
            foreach (var tup in rdns)
            {
                RDNs.Add(new Rdn() { AttributeType = tup.Item1, Value = tup.Item2 });
            }
        }

        /// <summary>
        /// Splitting on every comma also cuts values that contain commas, so a piece not starting
        /// with a known type is glued back onto the current value with its comma: CN=Smith,
        /// John,OU=Sales gives (CN, "Smith, John") and (OU, Sales).
        /// </summary>
        public static List<Tuple<string, string>> GetAttributes(string distinguishedName)
        {
            var rdns = new List<Tuple<string, string>>();
            var attributes = distinguishedName.Split(',');
            string key = null;
            var value = new StringBuilder();
            foreach (var attribute in attributes)
            {
                var attributeType = string.Empty;
                string attributeValue = null;
                var idx = attribute.IndexOf('=');
                if (idx > 0)
                {
                    attributeType = attribute.Substring(0, idx);
                    attributeValue = attribute.Substring(idx + 1);
                }
                else
                {
                    attributeValue = attribute;
                }
                if (KnownAttributes.Contains(attributeType))
                {
                    if (key != null)
                    {
                        rdns.Add(new Tuple<string, string>(key, value.ToString()));
                    }
                    key = attributeType;
                    value = new StringBuilder(attributeValue);
                }
                else
                {
                    if (idx > 0)
                    {
                        value.Append("," + attributeType + "=" + attributeValue);
                    }
                    else
                    {
                        value.Append("," + attributeValue);
                    }
                }
            }
            // Flushes the last pair; if no known type ever appeared, its type is null and its
            // value is the whole input with a leading comma.
            rdns.Add(new Tuple<string, string>(key, value.ToString()));
            return rdns;
        }

        /// <summary>
        /// Escapes all of the attribute values in a DN
        /// </summary>
        public static string EscapeDistinguishedName(string distinguishedName)
        {
            if (String.IsNullOrWhiteSpace(distinguishedName))
                return distinguishedName;
            var s = new StringBuilder();
            var attributes = GetAttributes(distinguishedName);
            foreach (var attribute in attributes)
            {
                s.Append("," + attribute.Item1 + "=" + EscapeAttributeValue(attribute.Item2));
            }
            // Each pair was written with a leading comma, so TrimStart removes only the first one.
            return s.ToString().TrimStart(',');
        }

        /// <summary>
        /// Escapes any special characters listed here http://msdn.microsoft.com/en-us/library/aa366101(v=vs.85).aspx
        /// </summary>
        public static string EscapeAttributeValue(string attributeValue)
        {
            if (String.IsNullOrEmpty(attributeValue))
                return attributeValue;
            string escaped = attributeValue;
            foreach (var stringToEscape in StringsToEscape)
            {
                escaped = escaped.Replace(stringToEscape, "\\" + stringToEscape);
            }
            // Hex-escapes each listed or control character found in the original value, e.g. =
            // becomes \3D; Replace covers every occurrence, so repeats of a character need no
            // extra pass.
            foreach (var charToEscape in attributeValue)
            {
                if (CharactersToEscape.Contains(charToEscape) || Char.IsControl(charToEscape))
                {
                    if ((int)charToEscape <= 255)
                        escaped = escaped.Replace($"{charToEscape}", $"\\{Convert.ToByte(charToEscape):X}");
                }
            }
            // Only one leading and one trailing space are escaped; inner spaces are left as they
            // are.
            if (escaped.StartsWith(" "))
                escaped = "\\" + escaped;
            if (escaped.EndsWith(" "))
                escaped = escaped.Substring(0, escaped.Length - 1) + "\\ ";
            return escaped;
        }

        public class Rdn
        {
            public string AttributeType { get; set; }
            public string Value { get; set; }
        }

    }
}
