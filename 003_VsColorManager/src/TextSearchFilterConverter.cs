/*
 * Turns search text into a filter predicate for color entries. An item passes if it is a
 * ColorEntry whose definition name or color text contains the search text, with case ignored.
 */
using System;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    public class TextSearchFilterConverter : ValueConverter<string, Predicate<Object>>
    {
        private static TextSearchFilterConverter converter;

        public static TextSearchFilterConverter Converter
        {
            get { return converter ?? (converter = new TextSearchFilterConverter()); }
        }

        protected override Predicate<object> Convert(string value, object parameter, System.Globalization.CultureInfo culture)
        {
            return o => 
            { 
                ColorEntry entry = o as ColorEntry;
                if (entry == null)
                {
                    // Items that are not ColorEntry objects are always filtered out.
                    return false;
                }
                // A system color is matched by its name from ToString; any other color is matched
                // by the text ColorTextConverter makes from its red, green and blue values.
                string colorText = entry.IsSystemColor ? entry.SystemColor.ToString() : ColorTextConverter.Convert(entry.Color.R, entry.Color.G, entry.Color.B);
                // The match ignores case in the invariant culture. For example, the search "tool"
                // would match a definition named "ToolWindowBackground".
                return entry.ColorDefinition.Name.IndexOf(value, StringComparison.InvariantCultureIgnoreCase) >= 0 || colorText.IndexOf(value, StringComparison.InvariantCultureIgnoreCase) >= 0;
            };
        }
    }
}
