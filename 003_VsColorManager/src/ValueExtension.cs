/*
 * A markup extension that returns its constructor argument unchanged. Int32Extension fixes T to
 * int, so markup can name a non-generic type and get an int value.
 */
using System;
using System.Windows.Markup;

namespace VsColorManager
{
    public class ValueExtension<T> : MarkupExtension
    {
        public ValueExtension(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Value;
        }
    }

    public class Int32Extension : ValueExtension<int>
    {
        public Int32Extension(int value)
            : base(value)
        {
        }
    }
}
