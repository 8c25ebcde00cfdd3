/*
 * An Image control that keeps a second bitmap for its disabled look. Whenever BaseImage is
 * assigned, the callback passes it to GrayscaleImageConverter.Convert and stores the result in the
 * read-only DisabledImage, which only this class and its subclasses can set. The default style key
 * points at this type, so a style keyed by ToolStripImage can decide how the two images are shown.
 */
using System;
using System.Windows;
using Microsoft.VisualStudio.Themes;
using Image = System.Windows.Controls.Image;
using WIC = System.Windows.Media.Imaging;

namespace VsColorManager
{
    public class ToolStripImage : Image
    {
        public static readonly DependencyProperty BaseImageProperty =
            DependencyProperty.Register("BaseImage", typeof(WIC.BitmapSource), typeof(ToolStripImage),
            new FrameworkPropertyMetadata(OnImageSourceChanged));

        /// <summary>
        /// Must stay declared before DisabledImageProperty, because static fields initialize in
        /// textual order and that field reads this key.
        /// </summary>
        protected static readonly DependencyPropertyKey DisabledImagePropertyKey =
            DependencyProperty.RegisterReadOnly("DisabledImage", typeof(WIC.BitmapSource), typeof(ToolStripImage),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty DisabledImageProperty =
            DisabledImagePropertyKey.DependencyProperty;

        static ToolStripImage()
        {
            // Without this override the control would pick up Image's default style instead of one
            // keyed by ToolStripImage.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolStripImage),
                new FrameworkPropertyMetadata(typeof(ToolStripImage)));
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(ToolStripImage),
                new FrameworkPropertyMetadata(OnIsEnabledChanged));
        }

        public WIC.BitmapSource BaseImage
        {
            get { return (WIC.BitmapSource)GetValue(BaseImageProperty); }
            set { SetValue(BaseImageProperty, value); }
        }

        public WIC.BitmapSource DisabledImage
        {
            get { return (WIC.BitmapSource)GetValue(DisabledImageProperty); }
            protected set { SetValue(DisabledImagePropertyKey, value); }
        }

        /// <summary>
        /// Runs on every BaseImage change, including a change to null, and always recomputes from
        /// the current BaseImage.
        /// </summary>
        private static void OnImageSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ToolStripImage imageControl = (ToolStripImage)obj;
            imageControl.DisabledImage = GrayscaleImageConverter.Convert(imageControl.BaseImage);
        }

        private static void OnIsEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
