using System.Windows.Media;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// A colour value as read from a file or the clipboard: a plain colour, or a system colour
    /// with its current colour.
    /// </summary>
    public class ColorReference
    {
        public ColorReference(Color color)
        {
            Color = color;
        }

        public ColorReference(SystemColor systemColor)
        {
            SystemColor = systemColor;
            Color = SystemColorHelper.GetColor(systemColor);
        }

        public Color Color { get; private set; }

        public SystemColor SystemColor { get; private set; }
    }
}
