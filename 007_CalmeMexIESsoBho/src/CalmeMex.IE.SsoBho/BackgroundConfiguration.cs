/*
 * Reads a .NET configuration XML document and turns the children of one named settings section
 * into name-to-value pairs, with the WebAppUrl entry exposed as a nullable property. Pairs are
 * read only when exactly one element matches the section name; with zero or several matches the
 * result is empty.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace CalmeMex.IE.SsoBho
{
    public class BackgroundConfiguration : Dictionary<string, string>
    {
        public const string SectionName = "CalmeMex.IE.SsoBho.Background.Properties.Settings";
        public string? WebAppUrl
        {
            get
            {
                TryGetValue("WebAppUrl", out string? url);
                return url;
            }
        }

        public static BackgroundConfiguration FromConfigXmlDocument(ConfigXmlDocument document)
        {
            var conf = new BackgroundConfiguration();
            XmlNodeList nodes = document.GetElementsByTagName(SectionName);
            if (nodes.Count == 1)
            {
                foreach (XmlNode node in nodes[0].ChildNodes)
                {
                    // The key is the child's name attribute and the value is the text of its last
                    // child's last child, e.g. a setting element holding a value element with text
                    // gives that text. A duplicate name makes Add throw.
                    conf.Add(node.Attributes["name"].Value, node.LastChild.LastChild.Value);
                }
            }

            return conf;
        }
    }
}
