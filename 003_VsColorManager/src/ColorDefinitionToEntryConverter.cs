/*
 * Turns a set of color definitions plus a theme into that theme's entries for those definitions,
 * sorted by definition name. As a MultiValueConverter it takes exactly two binding values. The
 * shared Instance is created on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    class ColorDefinitionToEntryConverter : MultiValueConverter<IEnumerable<ColorDefinition>, ColorTheme, IEnumerable<ColorEntry>>
    {
        #region Singleton Property

        static ColorDefinitionToEntryConverter instance;
        public static ColorDefinitionToEntryConverter Instance
        {
            get { return instance = instance ?? new ColorDefinitionToEntryConverter(); }
        }

        #endregion

        protected override IEnumerable<ColorEntry> Convert(IEnumerable<ColorDefinition> definitions, ColorTheme theme, object parameter, CultureInfo culture)
        {
            var list = new List<ColorEntry>();
            foreach (ColorDefinition definition in definitions)
            {
                list.Add(theme.FindEntry(definition));
            }
			
			// Entries are added in definition order. SortHelper.Sort then receives the list with
			// the property path ColorDefinition.Name, ascending.
			SortHelper.Sort(list, "ColorDefinition.Name", ListSortDirection.Ascending);

            return list;
        }
    }
}
