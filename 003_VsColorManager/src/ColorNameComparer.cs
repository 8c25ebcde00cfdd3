/*
 * Compares color entries by the Name of their color definitions using string.CompareTo, which is
 * culture-sensitive. If either argument is not a ColorEntry, the pair compares equal.
 */
using System;
using System.Collections;
using System.Windows;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    public class ColorNameComparer : IComparer
    {
        private static ColorNameComparer comparer;
        public static ColorNameComparer Comparer { get { return comparer = comparer ?? new ColorNameComparer(); } }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            ColorEntry e1 = x as ColorEntry;
            ColorEntry e2 = y as ColorEntry;

            if (e1 == null || e2 == null)
                return 0;

            return e1.ColorDefinition.Name.CompareTo(e2.ColorDefinition.Name);
        }

        #endregion
    }
}
