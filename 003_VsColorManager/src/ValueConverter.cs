/*
 * Typed base classes that check binding input before handing it to strongly typed overloads. Also
 * includes a converter that reports whether a bound value differs from the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VsColorManager
{
    public class ValueConverter<TSource, TTarget> : IValueConverter
    {
        /// <summary>
        /// A value passes when it is a TSource, or when it is null and TSource is a reference type;
        /// anything else throws ArgumentException. The binding's target type must accept TTarget.
        /// For example, a bool converter bound to an object target works, but one bound to a
        /// Visibility target throws InvalidOperationException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TSource))
            {
                if (value != null || typeof(TSource).IsValueType)
                    throw new ArgumentException();
            }

            if (!targetType.IsAssignableFrom(typeof(TTarget)))
                throw new InvalidOperationException();

            return Convert((TSource)value, parameter, culture);
        }

        /// <summary>
        /// Mirrors Convert with the roles of TSource and TTarget swapped.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TTarget))
            {
                if (value != null || typeof(TTarget).IsValueType)
                    throw new ArgumentException();
            }

            if (!targetType.IsAssignableFrom(typeof(TSource)))
                throw new InvalidOperationException();

            return ConvertBack((TTarget)value, parameter, culture);
        }

        /// <summary>
        /// Both typed overloads throw NotSupportedException unless a subclass overrides them, so a
        /// subclass supports only the directions it implements.
        /// </summary>
        protected virtual TTarget Convert(TSource value, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected virtual TSource ConvertBack(TTarget value, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Typed base for two-value converters. Derived classes override the protected overload; the
    /// default throws NotSupportedException, and so does ConvertBack.
    /// </summary>
    public class MultiValueConverter<T1, T2, TTarget> : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A MultiBinding must supply exactly two values; one with three bindings throws here.
            if (values == null || values.Length != 2)
                throw new ArgumentException();

            // Each value must be of its type; null passes only for a reference type.
            if (!(values[0] is T1) && (values[0] != null || typeof(T1).IsValueType))
                throw new ArgumentException();
            if (!(values[1] is T2) && (values[1] != null || typeof(T2).IsValueType))
                throw new ArgumentException();

            if (!targetType.IsAssignableFrom(typeof(TTarget)))
                throw new InvalidOperationException();

            return Convert((T1)values[0], (T2)values[1], parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected virtual TTarget Convert(T1 value1, T2 value2, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns true when the bound value differs from ConverterParameter. If either side is null it
    /// uses reference equality, so two nulls give false and a single null gives true. Otherwise
    /// Equals decides, so a boxed 5 against the string "5" gives true. Only Convert is overridden,
    /// so ConvertBack throws.
    /// </summary>
    public class AreNotEqualConverter : ValueConverter<object, bool>
    {
        private static AreNotEqualConverter converter;

        public static AreNotEqualConverter Converter
        {
            get { return converter = converter ?? new AreNotEqualConverter(); }
        }

        protected override bool Convert(object value, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return !object.ReferenceEquals(value, parameter);

            return !value.Equals(parameter);
        }
    }
}
