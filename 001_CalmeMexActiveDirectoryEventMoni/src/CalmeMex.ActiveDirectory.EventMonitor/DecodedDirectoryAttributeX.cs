/*
 * Turns one directory attribute into a single semicolon-joined string of its decoded values.
 * Values of objectSid are passed to the SID conversion helper, and objectGUID values become Guid
 * strings. Other string or Uri values are kept as they are, and byte arrays are read as strict
 * UTF-8. The exception is userCertificate, whose byte values are left out.
 */
#region using

using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Text;
using CalmeMex.ActiveDirectory.EventMonitor.Business;

#endregion

namespace CalmeMex.ActiveDirectory.EventMonitor
{
    public class DecodedDirectoryAttributeX
    {
        public string Name { get; private set; }
        public string DecodedValue { get; private set; }
        
        public object EncodedValue { get; set; }

        public DecodedDirectoryAttributeX(DirectoryAttribute attribute)
        {
            Name = attribute.Name;
            var decodedValues = new List<String>();
            var utF8Encoding = new UTF8Encoding(false, true);
            foreach (var value in attribute)
            {
                // Overwritten on each pass, so it ends up holding only the last value, or stays
                // null when the attribute has no values.
                EncodedValue = value;
                switch (Name)
                {
                    case "objectSid":
                        decodedValues.Add(value.ConvertSidByteArrayToString());
                        break;
                    case "objectGUID":
                        // Each objectGUID value must be a 16-byte array for the cast and the Guid
                        // constructor to succeed.
                        decodedValues.Add((new Guid((byte[])value).ToString()));
                        break;
                    default:
                        {
                            if (value is string || value is Uri)
                            {
                                decodedValues.Add(value.ToString());
                            }
                            else
                            {
                                if (Name != "userCertificate")
                                {
                                    var byteArray = value as byte[];
                                    if (byteArray != null)
                                    {
                                        try
                                        {
                                            // The encoding was built to throw on invalid bytes, so
                                            // binary data that is not UTF-8 raises
                                            // ArgumentException and that value is dropped.
                                            decodedValues.Add(utF8Encoding.GetString(byteArray));
                                        }
                                        catch (ArgumentException)
                                        {
                                            Console.Error.WriteLine("value is hex string");
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
                // Values "a" and "b" give "a;b", and an attribute with no values gives an empty
                // string.
                DecodedValue = string.Join(";", decodedValues);
        }
    }
}
