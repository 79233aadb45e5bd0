namespace CalmeMex.ActiveDirectory.EventMonitor
{
    using Business;
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices.Protocols;
    using System.Text;

    /// <summary>
    /// This class returns the value it was assigned in various converted decoded formats.
    /// </summary>
    public class DecodedDirectoryAttribute
    {
        /// <summary>
        /// Adds one string per value that decodes. Values that fail are dropped, so DecodedValue
        /// can be shorter than the attribute. EncodedValue keeps the last value, or null if there
        /// are none.
        /// </summary>
        public DecodedDirectoryAttribute(DirectoryAttribute attribute)
        {
            Name = attribute.Name;
            List<string> returnValues = new List<string>();

            // Passing true makes GetString throw ArgumentException on invalid UTF-8, which is how
            // binary values are caught below.
            var utf8Encoding = new UTF8Encoding(false, true);

            // Let's not assume that the number of encoded values is limited to one.
            foreach (object item in attribute)
            {
                EncodedValue = item;

                if (Name == "objectSid")
                {
                    returnValues.Add(item.ConvertSidByteArrayToString());
                    continue;
                }
                if (Name == "objectGUID")
                {
                    // Guid(byte[]) needs exactly 16 bytes and throws otherwise.
                    returnValues.Add(new Guid((byte[])item).ToString());
                    continue;
                }
                // The name checks run first because those attributes hold binary values that must
                // not be handled as text.
                if (item is string || item is System.Uri)
                {
                    returnValues.Add(item.ToString());
                    continue;
                }
                var byteValues = item as byte[];
                if (byteValues != null)
                {
                    try
                    {
                        returnValues.Add(utf8Encoding.GetString(byteValues));
                    }
                    catch (ArgumentException)
                    {
                        // The value is left out of DecodedValue.
                        Console.Error.WriteLine("value is hex string");
                    }
                }
            }
            DecodedValue = returnValues;
        }
        /// <summary>
        /// The attribute name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The attribute value, decoded into a string. 
        /// </summary>
        public List<string> DecodedValue { get; private set; }

        /// <summary>
        /// The encoded value as returned from the .net interface.
        /// </summary>
        public object EncodedValue { get; set; }
    }
}
