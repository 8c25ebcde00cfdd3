/*
 * Button whose style can react to a writable IsSearchEmpty flag. The button never sets the flag
 * itself, so it changes only through assignment or a binding.
 */
using System.Windows;
using System.Windows.Controls;

namespace VsColorManager
{
    public class SearchButton : Button
    {
        public static readonly DependencyProperty IsSearchEmptyProperty = DependencyProperty.Register(
            "IsSearchEmpty", typeof(bool), typeof(SearchButton));

        static SearchButton()
        {
            // Makes WPF use the default style keyed to SearchButton.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchButton),
                new FrameworkPropertyMetadata(typeof(SearchButton)));
        }

        public bool IsSearchEmpty
        {
            get { return (bool)GetValue(IsSearchEmptyProperty); }
            set { SetValue(IsSearchEmptyProperty, value); }
        }
    }
}
