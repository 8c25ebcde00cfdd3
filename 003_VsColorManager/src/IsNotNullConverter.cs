/*
 * Value converter that gives true for any value that is not null and false for null. A single
 * instance is created on first use of Converter and shared after that.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace VsColorManager
{
    public class IsNotNullConverter : ValueConverter<object, bool>
    {
        private static IsNotNullConverter converter;

        public static IsNotNullConverter Converter
        {
            get { return converter ?? (converter = new IsNotNullConverter()); }
        }

        protected override bool Convert(object value, object parameter, CultureInfo culture)
        {
            return value != null;
        }
    }
}
