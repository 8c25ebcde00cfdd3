using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// A named set of colours with one entry for each of its manager's colour definitions. A stock
    /// theme belongs to a category; a custom theme is known by its Guid.
    /// </summary>
    public class ColorTheme
    {
        private readonly List<ColorEntry> colors = new List<ColorEntry>();

        /// <summary>
        /// Makes a custom theme holding its own copy of the base theme's colours.
        /// </summary>
        public ColorTheme(Guid guid, string name, ColorTheme baseTheme)
            : this(baseTheme.Manager, name, null, guid)
        {
            foreach (ColorEntry entry in baseTheme.Colors)
            {
                colors.Add(new ColorEntry(entry.ColorDefinition, entry.Color, entry.SystemColor));
            }
        }

        internal ColorTheme(ColorManager manager, string name, ColorCategories? category, Guid guid)
        {
            Manager = manager;
            Name = name;
            Category = category;
            Guid = guid;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The category of a stock theme; null for a custom theme.
        /// </summary>
        internal ColorCategories? Category { get; private set; }

        internal Guid Guid { get; private set; }

        public bool IsStockTheme
        {
            get { return Category.HasValue; }
        }

        public string QualifiedName
        {
            get { return IsStockTheme ? GetQualifiedName(Category.Value, Name) : Guid.ToString("B"); }
        }

        /// <summary>
        /// The entries in the order of the manager's colour definitions.
        /// </summary>
        public IList<ColorEntry> Colors
        {
            get { return colors; }
        }

        public ColorManager Manager { get; private set; }

        public static string GetQualifiedName(ColorCategories category, string name)
        {
            return category + "\\" + name;
        }

        public bool IsDefault(ColorCategories category)
        {
            return Category == category && Name == "Default";
        }

        public ColorEntry FindEntry(ColorDefinition definition)
        {
            foreach (ColorEntry entry in colors)
            {
                if (entry.ColorDefinition == definition)
                    return entry;
            }

            return null;
        }

        /// <summary>
        /// Four bytes a colour in definition order: R, G, B, 0 for a plain colour, and the system
        /// colour's value, 0, 0, 1 for a system colour.
        /// </summary>
        public byte[] GetRawColorTable()
        {
            var table = new byte[colors.Count * 4];
            for (int i = 0; i < colors.Count; i++)
            {
                ColorEntry entry = colors[i];
                if (entry.IsSystemColor)
                {
                    table[i * 4] = (byte)entry.SystemColor;
                    table[i * 4 + 3] = 1;
                }
                else
                {
                    table[i * 4] = entry.Color.R;
                    table[i * 4 + 1] = entry.Color.G;
                    table[i * 4 + 2] = entry.Color.B;
                }
            }

            return table;
        }
    }
}
