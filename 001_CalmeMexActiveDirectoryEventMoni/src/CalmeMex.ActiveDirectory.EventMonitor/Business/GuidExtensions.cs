using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    public static class GuidExtensions
    {
        public static string ToActiveDirectoryObjectGUID(this Guid guidToConvert)
        {
            // guid is a string like 55F663B7-E608-4FE3-BE0D-C6F8EDA43B1F
            // so we split it by the 4 dashes
            var partsOfGuid = guidToConvert.ToString().ToUpper(CultureInfo.InvariantCulture).Split('-');

            // we need to do some shuffling, and due to the abnormal number of carry overs 
            // we first need to convert the guid into hex bytes in string form so we 
            // manipulate the values in correct sequence
            // the GUID is different from a normal hex number in that the first 3
            // internal groups as delimited by the dashes are in revers order when compared to other hex vals
            // so FF might be the first byte, but it apears as the second.
            var part1Bytes = new List<string>();
            var part2Bytes = new List<string>();
            var part3Bytes = new List<string>();
            var part4Bytes = new List<string>();
            var part5Bytes = new List<string>();

            //guard for sufficient elements
            if (partsOfGuid.Length == 5)
            {
                for (var i = 0; i < partsOfGuid[0].Length - 1; i += 2)
                    part1Bytes.Add(partsOfGuid[0].Substring(i, 2));

                for (var i = 0; i < partsOfGuid[1].Length - 1; i += 2)
                    part2Bytes.Add(partsOfGuid[1].Substring(i, 2));

                for (var i = 0; i < partsOfGuid[2].Length - 1; i += 2)
                    part3Bytes.Add(partsOfGuid[2].Substring(i, 2));

                for (var i = 0; i < partsOfGuid[3].Length - 1; i += 2)
                    part4Bytes.Add(partsOfGuid[3].Substring(i, 2));

                for (var i = 0; i < partsOfGuid[4].Length - 1; i += 2)
                    part5Bytes.Add(partsOfGuid[4].Substring(i, 2));

                part1Bytes.Reverse();
                part2Bytes.Reverse();
                part3Bytes.Reverse();

                var allParts = part1Bytes.Concat(part2Bytes).Concat(part3Bytes).Concat(part4Bytes).Concat(part5Bytes);

                var sb = new StringBuilder();

                foreach (var part in allParts)
                {
                    sb.Append($"\\{part}");
                }

                return sb.ToString();
            }
            throw new ArgumentOutOfRangeException(nameof(guidToConvert), "something went wrong with Guid conversion");
        }
    }
}
