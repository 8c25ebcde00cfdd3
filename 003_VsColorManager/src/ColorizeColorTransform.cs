using System.Windows;
using System.Windows.Media;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Gives every colour the hue Hue (degrees), keeping its saturation, lightness and alpha.
    /// </summary>
    public class ColorizeColorTransform : ColorTransform
    {
        public static readonly DependencyProperty HueProperty =
            DependencyProperty.Register("Hue", typeof(double), typeof(ColorizeColorTransform),
                new PropertyMetadata(0.0));

        public double Hue
        {
            get { return (double)GetValue(HueProperty); }
            set { SetValue(HueProperty, value); }
        }

        /// <summary>
        /// Greys have no saturation, so they stay grey.
        /// </summary>
        public override Color Convert(Color color)
        {
            HSLColor hsl = HSLColor.FromColor(color);
            return new HSLColor(hsl.A, Hue, hsl.S, hsl.L).ToArgb();
        }
    }
}
