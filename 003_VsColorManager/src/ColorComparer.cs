/*
 * Orders color entries for display by giving each one an integer sort key ahead of time and then
 * comparing only those keys. Preprocess must run over the whole collection first. It splits
 * entries into a colored group and a gray group. Within each group it starts at the entry nearest
 * white and keeps taking the remaining entry nearest the last one picked. Entries that were never
 * preprocessed keep the default key 0 and compare equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    public class ColorComparer : IPreprocessComparer, IComparer
    {
        /// <summary>
        /// Attached int that records each entry's position from the last SortColors pass; it
        /// defaults to 0.
        /// </summary>
        public static readonly DependencyProperty ColorSortKeyProperty = DependencyProperty.RegisterAttached(
            "ColorSortKey", typeof(int), typeof(ColorComparer),
            new PropertyMetadata(0));

        private static ColorComparer comparer;
        public static ColorComparer Comparer { get { return comparer = comparer ?? new ColorComparer(); } }

        public static int GetColorSortKey(DependencyObject element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (int)element.GetValue(ColorComparer.ColorSortKeyProperty);
        }

        public static void SetColorSortKey(DependencyObject element, int value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(ColorComparer.ColorSortKeyProperty, value);
        }

        /// <summary>
        /// Every item in en must be a ColorEntry, or the foreach cast throws. Gray entries land in
        /// bucket int.MaxValue and all others in bucket 0. The sorted dictionary visits keys in
        /// ascending order, so colored entries get their keys before the grays.
        /// </summary>
        private static void SortColors(IEnumerable en)
        {
            SortedDictionary<int, List<ColorEntry>> hueBuckets = new SortedDictionary<int, List<ColorEntry>>();

            foreach (ColorEntry entry in en)
            {
                int bucket = GetColorBucket(HSLColor.FromColor(entry.Color));
                List<ColorEntry> list;
                if (!hueBuckets.TryGetValue(bucket, out list))
                {
                    list = new List<ColorEntry>();
                    hueBuckets.Add(bucket, list);
                }

                list.Add(entry);
            }

            // Now set the sort keys in each entry by starting with white and continuing to select the closest match
            int key = 0;
            ColorEntry currentEntry;
            // The key counter carries on across buckets. With three colored and two gray entries,
            // the colored ones get keys 0 to 2 and the grays get 3 and 4. Each bucket list is
            // non-empty because it was created on its first add, and SelectNext removes one entry
            // per call until it is empty.
            foreach (KeyValuePair<int, List<ColorEntry>> kvp in hueBuckets)
            {
                currentEntry = SelectNext(kvp.Value, HSLColor.FromColor(Colors.White));
                ColorComparer.SetColorSortKey(currentEntry, key++);
                while (kvp.Value.Count > 0)
                {
                    currentEntry = SelectNext(kvp.Value, HSLColor.FromColor(currentEntry.Color));
                    ColorComparer.SetColorSortKey(currentEntry, key++);
                }
            }
        }

        /// <summary>
        /// When both colors are gray, only the lightness gap counts. Otherwise a raw hue gap over
        /// 10 is returned unscaled. Smaller hue gaps are divided by 360 and combined with the
        /// saturation and lightness gaps as a Euclidean length. For hues 20 and 25, the gap of 5
        /// becomes about 0.0139 before squaring.
        /// </summary>
        private static double Distance(HSLColor x, HSLColor y)
        {
            double dh, ds, dl;
            dh = x.H - y.H;
            ds = x.S - y.S;
            dl = x.L - y.L;

            // Special case for grayscale
            if (IsGray(x) && IsGray(y))
                return Math.Abs(dl);
            if (Math.Abs(dh) > 10)
            {
                // Hue distance dominates
                return Math.Abs(dh);
            }

            dh /= 360;
            return Math.Sqrt(dh * dh + ds * ds + dl * dl);
        }

        private static bool AreClose(double d1, double d2)
        {
            // Distances within 0.00001 of each other, in either direction, count as a tie.
            const double delta = .00001;
            return d1 - d2 < delta && d1 - d2 > -delta;
        }

        /// <summary>
        /// Linear scan for the entry nearest targetColor, so entries must hold at least one item.
        /// The winner is removed from the list, which is how SortColors empties each bucket.
        /// </summary>
        private static ColorEntry SelectNext(IList<ColorEntry> entries, HSLColor targetColor)
        {
            ColorEntry best = entries[0];
            int bestIndex = 0;
            double bestDist = Distance(HSLColor.FromColor(best.Color), targetColor);
            for (int i = 1; i < entries.Count; i++)
            {
                double dist = Distance(HSLColor.FromColor(entries[i].Color), targetColor);
                if (AreClose(dist, bestDist))
                {
                    // It's a toss-up. To make the sorting prettier, not random, we'll break the tie based on the category
                    // and name. We'll check the category name first since that's an enum rather than a localized string,
                    // which could vary by locale.
                    int compareResult = String.Compare(entries[i].SystemColor.ToString(), best.SystemColor.ToString());
                    // On a tie, the lower SystemColor text wins, then the lower
                    // ColorDefinition.Name. The earlier entry stays only when both compare equal.
                    if (compareResult == 0)
                        compareResult = String.Compare(entries[i].ColorDefinition.Name, best.ColorDefinition.Name);
                    if (compareResult < 0)
                    {
                        best = entries[i];
                        bestIndex = i;
                        bestDist = dist;
                    }
                }
                else
                {
                    // In general, choose the closest, but break the rare toss-up by category and then name
                    if (dist < bestDist)
                    {
                        best = entries[i];
                        bestIndex = i;
                        bestDist = dist;
                    }
                }
            }

            entries.RemoveAt(bestIndex);
            return best;
        }

        public static int GetColorBucket(HSLColor color)
        {
            if (IsGray(color))
                return int.MaxValue;

            return 0;
        }

        /// <summary>
        /// A color counts as gray when no two of its R, G and B channels differ by 6 or more. For R
        /// 100, G 103, B 98 the largest gap is 5, so it is gray.
        /// </summary>
        public static bool IsGray(HSLColor color)
        {
            Color co = color.ToArgb();
            return Math.Max(Math.Abs(co.R - co.B), Math.Max(Math.Abs(co.R - co.G), Math.Abs(co.G - co.B))) < 6;
        }

        #region IPreprocessComparer Members

        public void Preprocess(IEnumerable collection)
        {
            SortColors(collection);
        }

        #endregion

        #region IComparer Members

        /// <summary>
        /// Anything that is not a ColorEntry, null included, compares equal to everything.
        /// </summary>
        public int Compare(object x, object y)
        {
            ColorEntry e1 = x as ColorEntry;
            ColorEntry e2 = y as ColorEntry;

            if (e1 == null || e2 == null)
                return 0;

            return ColorComparer.GetColorSortKey(e1).CompareTo(ColorComparer.GetColorSortKey(e2));
        }

        #endregion
    }
}
