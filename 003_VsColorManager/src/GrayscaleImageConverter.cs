using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Makes grey copies of images, e.g. for the disabled look of a toolbar image.
    /// </summary>
    public static class GrayscaleImageConverter
    {
        /// <summary>
        /// Gives a frozen grey copy of the image that keeps its alpha, or null for null.
        /// </summary>
        public static BitmapSource Convert(BitmapSource source)
        {
            if (source == null)
                return null;

            // Reads the pixels as 4 bytes each: blue, green, red, alpha (not premultiplied).
            var bgra = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            int width = bgra.PixelWidth;
            int height = bgra.PixelHeight;
            int stride = width * 4;
            byte[] pixels = new byte[stride * height];
            bgra.CopyPixels(pixels, stride, 0);

            // Sets blue, green and red to the pixel's luminance and leaves alpha alone.
            for (int i = 0; i < pixels.Length; i += 4)
            {
                byte grey = (byte)Math.Round(0.114 * pixels[i] + 0.587 * pixels[i + 1] + 0.299 * pixels[i + 2]);
                pixels[i] = grey;
                pixels[i + 1] = grey;
                pixels[i + 2] = grey;
            }

            BitmapSource result = BitmapSource.Create(width, height, source.DpiX, source.DpiY,
                PixelFormats.Bgra32, null, pixels, stride);
            // A frozen image cannot change and can be shared across threads.
            result.Freeze();
            return result;
        }
    }
}
