using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Holds the colour definitions and every theme, stock and custom, and reads and writes them
    /// in the colour file format.
    /// </summary>
    public class ColorManager
    {
        private readonly List<ColorDefinition> definitions = new List<ColorDefinition>();
        private readonly UndoAwareCollection<ColorTheme> colorThemes = new UndoAwareCollection<ColorTheme>();

        public UndoAwareCollection<ColorTheme> ColorThemes
        {
            get { return colorThemes; }
        }

        /// <summary>
        /// Reads the stock themes. The colour definitions are the file's colour names in order of
        /// first appearance; a colour that a theme leaves out stays transparent.
        /// </summary>
        public void Load(XmlDocument document)
        {
            foreach (XmlElement color in document.SelectNodes("/Themes/Theme/Color"))
            {
                string name = color.GetAttribute("Name");
                if (!definitions.Any(definition => definition.Name == name))
                    definitions.Add(new ColorDefinition(name));
            }

            foreach (XmlElement element in document.SelectNodes("/Themes/Theme"))
            {
                var category = (ColorCategories)Enum.Parse(typeof(ColorCategories), element.GetAttribute("Category"));
                colorThemes.Add(ReadTheme(element, category, Guid.Empty, null));
            }
        }

        /// <summary>
        /// Reads custom themes. A theme without a Guid gets a new one, a colour that a theme leaves
        /// out takes the stock Default theme's value, and a theme whose Guid is already held
        /// replaces the held one in its place.
        /// </summary>
        public void ImportThemes(XmlDocument document)
        {
            ColorTheme defaultTheme = colorThemes.FirstOrDefault(theme => theme.IsDefault(ColorCategories.Standard2010));

            // Every theme is read before any is added, so a file that fails to read changes nothing.
            var imported = new List<ColorTheme>();
            foreach (XmlElement element in document.SelectNodes("/Themes/Theme"))
            {
                string guid = element.GetAttribute("Guid");
                imported.Add(ReadTheme(element, null, guid.Length > 0 ? new Guid(guid) : Guid.NewGuid(), defaultTheme));
            }

            foreach (ColorTheme theme in imported)
            {
                ColorTheme held = colorThemes.FirstOrDefault(existing => !existing.IsStockTheme && existing.Guid == theme.Guid);
                if (held != null)
                    colorThemes[colorThemes.IndexOf(held)] = theme;
                else
                    colorThemes.Add(theme);
            }
        }

        public IEnumerable<ColorTheme> FindThemes(string name)
        {
            return colorThemes.Where(theme => theme.Name == name);
        }

        /// <summary>
        /// Writes the given themes in the format that Load and ImportThemes read: stock themes with
        /// their category, custom themes with their Guid.
        /// </summary>
        public XmlDocument ExportThemes(IEnumerable<ColorTheme> themes)
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement("Themes");
            document.AppendChild(root);

            foreach (ColorTheme theme in themes)
            {
                XmlElement element = document.CreateElement("Theme");
                element.SetAttribute("Name", theme.Name);
                if (theme.IsStockTheme)
                    element.SetAttribute("Category", theme.Category.Value.ToString());
                else
                    element.SetAttribute("Guid", theme.Guid.ToString("B"));
                root.AppendChild(element);

                foreach (ColorEntry entry in theme.Colors)
                {
                    XmlElement color = document.CreateElement("Color");
                    color.SetAttribute("Name", entry.ColorDefinition.Name);
                    if (entry.IsSystemColor)
                        color.SetAttribute("SystemColor", entry.SystemColor.ToString());
                    else
                        color.SetAttribute("Value", ColorTextConverter.Convert(entry.Color.R, entry.Color.G, entry.Color.B));
                    element.AppendChild(color);
                }
            }

            return document;
        }

        private ColorTheme ReadTheme(XmlElement element, ColorCategories? category, Guid guid, ColorTheme baseTheme)
        {
            var values = new Dictionary<string, ColorReference>();
            foreach (XmlElement color in element.SelectNodes("Color"))
            {
                string text = color.HasAttribute("SystemColor") ? color.GetAttribute("SystemColor") : color.GetAttribute("Value");
                var parsed = new List<ColorReference>();
                if (!ColorParser.TryParseColors(text, parsed) || parsed.Count != 1)
                    throw new FormatException("Invalid color value: " + text);
                values[color.GetAttribute("Name")] = parsed[0];
            }

            var theme = new ColorTheme(this, element.GetAttribute("Name"), category, guid);
            foreach (ColorDefinition definition in definitions)
            {
                ColorReference value;
                ColorEntry baseEntry;
                if (values.TryGetValue(definition.Name, out value))
                    theme.Colors.Add(new ColorEntry(definition, value.Color, value.SystemColor));
                else if (baseTheme != null && (baseEntry = baseTheme.FindEntry(definition)) != null)
                    theme.Colors.Add(new ColorEntry(definition, baseEntry.Color, baseEntry.SystemColor));
                else
                    theme.Colors.Add(new ColorEntry(definition, Colors.Transparent, SystemColor.None));
            }

            return theme;
        }
    }
}
