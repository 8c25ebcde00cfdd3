/*
 * Gives text boxes under a root element keyboard-friendly selection. A text box that gets focus by
 * keyboard selects all of its text, while one focused by a left click keeps the caret where it was
 * clicked. Any text box that loses focus has its selection cleared.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace VsColorManager
{
    internal static class DialogHelper
    {
        public static void HandleTextBoxSelection(System.Windows.FrameworkElement root)
        {
            root.GotKeyboardFocus += (sender, e) =>
            {
                TextBox tb = e.OriginalSource as TextBox;
                // The events are routed up from the child that got focus, so OriginalSource tells
                // which text box it was.
                if (tb != null && Mouse.LeftButton != MouseButtonState.Pressed)
                {
                    tb.SelectAll();
                }
            };

            root.LostKeyboardFocus += (sender, e) =>
            {
                TextBox tb = e.OriginalSource as TextBox;
                if (tb != null)
                {
                    tb.Select(0, 0);
                }
            };
        }
    }
}
