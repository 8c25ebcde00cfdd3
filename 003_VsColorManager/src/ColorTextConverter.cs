using System;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Writes a colour as the text the colour list shows and copies.
    /// </summary>
    public static class ColorTextConverter
    {
        /// <summary>
        /// Gives lower-case "#rrggbb", e.g. R=255, G=0, B=16 gives "#ff0010".
        /// </summary>
        public static string Convert(byte r, byte g, byte b)
        {
            return String.Format("#{0:x2}{1:x2}{2:x2}", r, g, b);
        }
    }
}
