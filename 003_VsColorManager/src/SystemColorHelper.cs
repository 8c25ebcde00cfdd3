using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Keeps the current colour of each Windows system colour, read on first use and read again
    /// by RefreshSystemColors.
    /// </summary>
    public static class SystemColorHelper
    {
        private static Dictionary<SystemColor, Color> colors;

        /// <summary>
        /// Gets the current colour of a system colour, opaque; SystemColor.None (and any value that
        /// names no system colour) gives default(Color), transparent black.
        /// </summary>
        public static Color GetColor(SystemColor systemColor)
        {
            if (colors == null)
                colors = ReadSystemColors();

            Color color;
            return colors.TryGetValue(systemColor, out color) ? color : default(Color);
        }

        /// <summary>
        /// Reads every system colour again, after Windows has changed them.
        /// </summary>
        public static void RefreshSystemColors()
        {
            colors = ReadSystemColors();
        }

        private static Dictionary<SystemColor, Color> ReadSystemColors()
        {
            // The set is filled before it is stored, so a reader sees either the old colours or
            // the new ones, never a mix.
            var result = new Dictionary<SystemColor, Color>();
            foreach (SystemColor systemColor in Enum.GetValues(typeof(SystemColor)))
            {
                if (systemColor == SystemColor.None)
                    continue;

                // Each SystemColor value is its COLOR_ index plus one; the COLORREF is 0x00BBGGRR.
                uint colorRef = NativeMethods.GetSysColor((int)systemColor - 1);
                result[systemColor] = Color.FromArgb(
                    255,
                    (byte)(colorRef & 0xFF),
                    (byte)((colorRef >> 8) & 0xFF),
                    (byte)((colorRef >> 16) & 0xFF));
            }

            return result;
        }
    }
}
