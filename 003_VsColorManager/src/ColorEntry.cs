using System.Windows;
using System.Windows.Media;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// One theme's value for a colour definition: a plain colour or a system colour, with a frozen
    /// brush that follows the colour. Every change is handed to the undo manager.
    /// </summary>
    public class ColorEntry : DependencyObject
    {
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(ColorEntry),
                new FrameworkPropertyMetadata(Colors.Transparent, OnColorChanged));

        public static readonly DependencyProperty SystemColorProperty =
            DependencyProperty.Register("SystemColor", typeof(SystemColor), typeof(ColorEntry),
                new FrameworkPropertyMetadata(SystemColor.None, OnValueChanged));

        private static readonly DependencyPropertyKey BrushPropertyKey =
            DependencyProperty.RegisterReadOnly("Brush", typeof(Brush), typeof(ColorEntry),
                new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty BrushProperty = BrushPropertyKey.DependencyProperty;

        public ColorEntry(ColorDefinition colorDefinition, Color color, SystemColor systemColor)
        {
            ColorDefinition = colorDefinition;
            Color = color;
            SystemColor = systemColor;
            UpdateBrush();
        }

        public ColorDefinition ColorDefinition { get; private set; }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public SystemColor SystemColor
        {
            get { return (SystemColor)GetValue(SystemColorProperty); }
            set { SetValue(SystemColorProperty, value); }
        }

        public bool IsSystemColor
        {
            get { return SystemColor != SystemColor.None; }
        }

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
        }

        private void UpdateBrush()
        {
            var brush = new SolidColorBrush(Color);
            brush.Freeze();
            SetValue(BrushPropertyKey, brush);
        }

        private static void OnColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((ColorEntry)obj).UpdateBrush();
            OnValueChanged(obj, e);
        }

        /// <summary>
        /// Records the change in the open undo transaction; undoing sets the old value back, which
        /// records nothing since no transaction is open then.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UndoManager.GetUndoManager(obj).Add(new PropertyUndoUnit(obj, e.Property, e.OldValue, e.NewValue));
        }
    }
}
