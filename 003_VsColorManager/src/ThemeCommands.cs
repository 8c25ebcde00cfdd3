/*
 * Declares the routed commands for the colour editor. ColorViewer handles Colorize and ModifyHSL,
 * and FocusSearchBox carries Ctrl+E as its default gesture.
 */
using System.Windows.Input;

namespace VsColorManager
{
    internal static class ThemeCommands
    {
        public static readonly RoutedCommand Colorize = new RoutedCommand("Colorize", typeof(ThemeCommands));
        public static readonly RoutedCommand ModifyHSL = new RoutedCommand("ModifyHSL", typeof(ThemeCommands));
        /// <summary>
        /// The gesture is built into the command, so any element with a binding for FocusSearchBox
        /// responds to Ctrl+E.
        /// </summary>
        public static readonly RoutedCommand FocusSearchBox =
            new RoutedCommand("FocusSearchBox", typeof(ThemeCommands),
            new InputGestureCollection(new[] { new KeyGesture(Key.E, ModifierKeys.Control) }));
    }
}
