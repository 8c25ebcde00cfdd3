/*
 * Text box for searches. It exposes a read-only IsSearchEmpty flag that tracks whether it holds
 * any text, and it clears itself on Escape or through the ClearSearch command.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace VsColorManager
{
    public class SearchBox : TextBox
    {
        public static readonly RoutedCommand ClearSearch = new RoutedCommand("ClearSearch", typeof(SearchBox));

        /// <summary>
        /// Read-only to outside code: only this class can set it, through the private key. The
        /// default of true matches an empty box.
        /// </summary>
        private static readonly DependencyPropertyKey IsSearchEmptyPropertyKey =
            DependencyProperty.RegisterReadOnly("IsSearchEmpty", typeof(bool), typeof(SearchBox),
                new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty IsSearchEmptyProperty = IsSearchEmptyPropertyKey.DependencyProperty;

        static SearchBox()
        {
            // Makes WPF pick up the default style keyed to SearchBox instead of TextBox.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchBox),
                new FrameworkPropertyMetadata(typeof(SearchBox)));
        }

        public SearchBox()
        {
            CommandBindings.Add(new CommandBinding(ClearSearch, OnClearSearch));
        }

        public bool IsSearchEmpty
        {
            get { return (bool)GetValue(IsSearchEmptyProperty); }
            private set { SetValue(IsSearchEmptyPropertyKey, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Recomputed on every text change, so the flag always follows the current Text.
            IsSearchEmpty = String.IsNullOrEmpty(Text);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape is consumed only when there is text to clear. On an empty box it passes on to
            // other handlers, such as a dialog's cancel.
            if (!IsSearchEmpty && e.Key == Key.Escape)
            {
                Clear();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void OnClearSearch(object sender, ExecutedRoutedEventArgs e)
        {
            Clear();
        }
    }
}
