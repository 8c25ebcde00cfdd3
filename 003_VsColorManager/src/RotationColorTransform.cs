using System.Windows;
using System.Windows.Media;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Rotates the hue of a colour by HueRotation degrees and shifts its saturation and lightness
    /// by SaturationChange and LightnessChange percent.
    /// </summary>
    public class RotationColorTransform : ColorTransform
    {
        public static readonly DependencyProperty HueRotationProperty =
            DependencyProperty.Register("HueRotation", typeof(double), typeof(RotationColorTransform),
                new PropertyMetadata(0.0));
        public static readonly DependencyProperty SaturationChangeProperty =
            DependencyProperty.Register("SaturationChange", typeof(double), typeof(RotationColorTransform),
                new PropertyMetadata(0.0));
        public static readonly DependencyProperty LightnessChangeProperty =
            DependencyProperty.Register("LightnessChange", typeof(double), typeof(RotationColorTransform),
                new PropertyMetadata(0.0));

        public double HueRotation
        {
            get { return (double)GetValue(HueRotationProperty); }
            set { SetValue(HueRotationProperty, value); }
        }

        public double SaturationChange
        {
            get { return (double)GetValue(SaturationChangeProperty); }
            set { SetValue(SaturationChangeProperty, value); }
        }

        public double LightnessChange
        {
            get { return (double)GetValue(LightnessChangeProperty); }
            set { SetValue(LightnessChangeProperty, value); }
        }

        /// <summary>
        /// A change of 100 percent adds 1 to saturation or lightness; HSLColor wraps the hue into
        /// 0..360 and clamps the others into 0..1. Alpha is kept.
        /// </summary>
        public override Color Convert(Color color)
        {
            HSLColor hsl = HSLColor.FromColor(color);
            return new HSLColor(hsl.A,
                hsl.H + HueRotation,
                hsl.S + SaturationChange / 100,
                hsl.L + LightnessChange / 100).ToArgb();
        }
    }
}
