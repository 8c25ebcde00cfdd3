using System;
using System.Globalization;

namespace VsColorManager
{
    /// <summary>
    /// Generic string format converter
    /// Converts any value to a string using the format string passed as the converter parameter.
    /// </summary>
    public class StringFormatConverter : ValueConverter<object, string>
    {
        private static StringFormatConverter converter;

        public static StringFormatConverter Converter
        {
            // Created lazily on first use and shared afterwards.
            get { return converter ?? (converter = new StringFormatConverter()); }
        }

        protected override string Convert(object value, object parameter, CultureInfo culture)
        {
            // Without a string parameter the value is formatted as is through "{0}".
            var format = parameter as string ?? "{0}";
            // Formats with the binding culture, so numbers and dates follow that culture.
            return String.Format(culture, format, value);
        }
    }
}
