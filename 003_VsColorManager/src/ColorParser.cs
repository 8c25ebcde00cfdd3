using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Reads colours from text as the colour list copies them and the colour files store them:
    /// "#rrggbb" or a SystemColor name, several separated by commas.
    /// </summary>
    public static class ColorParser
    {
        /// <summary>
        /// Adds the colours to the list and returns true only when every item parses; otherwise
        /// adds nothing and returns false. E.g. "#293955,MenuText" adds two, "#293955,x" none.
        /// </summary>
        public static bool TryParseColors(string text, IList<ColorReference> colors)
        {
            if (colors == null)
                throw new ArgumentNullException("colors");

            if (text == null)
                return false;

            // Collects first, so a bad item further on leaves the list untouched.
            var parsed = new List<ColorReference>();
            foreach (string item in text.Split(','))
            {
                ColorReference color = ParseColor(item.Trim());
                if (color == null)
                    return false;

                parsed.Add(color);
            }

            foreach (ColorReference color in parsed)
            {
                colors.Add(color);
            }
            return true;
        }

        /// <summary>
        /// Gives null for text that is neither "#rrggbb" (any case) nor the name of a system
        /// colour other than None.
        /// </summary>
        private static ColorReference ParseColor(string item)
        {
            int rgb;
            if (item.Length == 7 && item[0] == '#' &&
                Int32.TryParse(item.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgb))
            {
                return new ColorReference(Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb));
            }

            // Looks up names only, so numbers such as "8" are not taken for a system colour.
            if (Enum.IsDefined(typeof(SystemColor), item))
            {
                var systemColor = (SystemColor)Enum.Parse(typeof(SystemColor), item);
                if (systemColor != SystemColor.None)
                    return new ColorReference(systemColor);
            }

            return null;
        }
    }
}
