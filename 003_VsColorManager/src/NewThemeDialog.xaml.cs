/*
 * Code-behind for a dialog that collects a name for a new theme and a base theme to start from.
 * IsNameValid is a read-only dependency property that is recomputed whenever ThemeName or
 * BaseThemes is assigned, so bindings can react to whether the name is usable. Saving only sets
 * DialogResult to true.
 */
using System.Windows;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Themes;
using System.Collections;

namespace VsColorManager
{
    public partial class NewThemeDialog : DialogWindow
    {
        #region ctor

        public NewThemeDialog()
        {
            InitializeComponent();
            DialogHelper.HandleTextBoxSelection(this);
        }

        #endregion

        public IEnumerable BaseThemes
        {
            get { return (IEnumerable)GetValue(BaseThemesProperty); }
            set { SetValue(BaseThemesProperty, value); }
        }

        public ColorTheme BaseTheme
        {
            get { return (ColorTheme)GetValue(BaseThemeProperty); }
            set { SetValue(BaseThemeProperty, value); }
        }

        public string ThemeName
        {
            get { return (string)GetValue(ThemeNameProperty); }
            set { SetValue(ThemeNameProperty, value); }
        }

        public bool IsNameValid
        {
            get { return (bool)GetValue(IsNameValidProperty); }
            protected set { SetValue(IsNameValidPropertyKey, value); }
        }

        private void HandleSave(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes a window opened with ShowDialog and makes that
            // call return true.
            DialogResult = true;
        }

        private static void OnThemeNameOrBaseThemesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            NewThemeDialog dlg = (NewThemeDialog)obj;
            dlg.UpdateIsNameValid();
        }

        /// <summary>
        /// A name is rejected in three cases: it is null, empty or whitespace; BaseThemes is null;
        /// or some theme's Name equals it exactly under ==, so "Dark" and "dark" count as
        /// different. Each item in BaseThemes must be a ColorTheme. This runs only when ThemeName
        /// or BaseThemes is assigned a new value.
        /// </summary>
        private void UpdateIsNameValid()
        {
            if (string.IsNullOrWhiteSpace(ThemeName) || BaseThemes == null)
            {
                IsNameValid = false;
                return;
            }
            foreach (ColorTheme theme in BaseThemes)
            {
                if (theme.Name == ThemeName)
                {
                    IsNameValid = false;
                    return;
                }
            }

            IsNameValid = true;
        }

        public static readonly DependencyProperty BaseThemesProperty =
            DependencyProperty.Register("BaseThemes", typeof(IEnumerable), typeof(NewThemeDialog),
            new FrameworkPropertyMetadata(OnThemeNameOrBaseThemesChanged));

        public static readonly DependencyProperty BaseThemeProperty =
            DependencyProperty.Register("BaseTheme", typeof(ColorTheme), typeof(NewThemeDialog));

        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.Register("ThemeName", typeof(string), typeof(NewThemeDialog),
            new FrameworkPropertyMetadata(OnThemeNameOrBaseThemesChanged));

        /// <summary>
        /// This key must stay declared before IsNameValidProperty, because static fields initialize
        /// in textual order and that field reads the key. Writing the value needs the key, which
        /// keeps IsNameValid read-only to outside callers.
        /// </summary>
        protected static readonly DependencyPropertyKey IsNameValidPropertyKey =
            DependencyProperty.RegisterReadOnly("IsNameValid", typeof(bool), typeof(NewThemeDialog),
            new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsNameValidProperty = IsNameValidPropertyKey.DependencyProperty;
    }
}
