/*
 * Binding converter that inverts a bool in both directions. Converting back gives the original
 * value, so it also works with two-way bindings.
 */
using System;
using System.Globalization;

namespace VsColorManager
{
    public class NegateConverter : ValueConverter<bool, bool>
    {
        private static NegateConverter instance;

        public static NegateConverter Instance
        {
            // A single shared instance, created on first access.
            get { return instance ?? (instance = new NegateConverter()); }
        }

        protected override bool Convert(bool value, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
