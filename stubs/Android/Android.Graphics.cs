// Stand-in for Xamarin.Android's Android.Graphics (Mono.Android): Color.ParseColor as Android parses colours
// (#RRGGBB, #AARRGGBB and the named colours; anything else is an ArgumentException), and Bitmap as a type only.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        private static readonly Dictionary<string, uint> Named = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            ["black"] = 0xFF000000, ["darkgray"] = 0xFF444444, ["darkgrey"] = 0xFF444444, ["gray"] = 0xFF888888, ["grey"] = 0xFF888888,
            ["lightgray"] = 0xFFCCCCCC, ["lightgrey"] = 0xFFCCCCCC, ["white"] = 0xFFFFFFFF, ["red"] = 0xFFFF0000, ["green"] = 0xFF00FF00,
            ["blue"] = 0xFF0000FF, ["yellow"] = 0xFFFFFF00, ["cyan"] = 0xFF00FFFF, ["magenta"] = 0xFFFF00FF, ["aqua"] = 0xFF00FFFF,
            ["fuchsia"] = 0xFFFF00FF, ["lime"] = 0xFF00FF00, ["maroon"] = 0xFF800000, ["navy"] = 0xFF000080, ["olive"] = 0xFF808000,
            ["purple"] = 0xFF800080, ["silver"] = 0xFFC0C0C0, ["teal"] = 0xFF008080,
        };

        private readonly uint _argb;

        private Color(uint argb)
        {
            _argb = argb;
        }

        public static Color ParseColor(string colorString)
        {
            if (!string.IsNullOrEmpty(colorString) && colorString[0] == '#'
                && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint value))
                return new Color(colorString.Length == 7 ? value | 0xFF000000 : value);

            if (colorString != null && Named.TryGetValue(colorString, out uint named))
                return new Color(named);

            throw new ArgumentException("Unknown color");
        }
    }

    public class Bitmap
    {
    }
}
