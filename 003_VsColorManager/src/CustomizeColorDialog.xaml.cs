/*
 * Code-behind for the theme editing dialog. Every undo transaction is wrapped in extra undo units
 * that record the scroll position and the selection in the color viewer and the theme list, so
 * undo and redo also restore what was on screen. IsModelDirty compares the top of the undo stack
 * with the one recorded at the last Apply, and the selected theme with ThemeCache.CurrentTheme. A
 * ClipboardViewer is created once the window has a native handle, and it keeps the colors parsed
 * from clipboard text in ColorViewer.ClipboardContent. If the dialog closes other than through OK,
 * the cache is reset and the undo history is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using Microsoft.Win32;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Themes;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Interop;

namespace VsColorManager
{
    /// <summary>
    /// Interaction logic for CustomizeColorDialog.xaml
    /// </summary>
    public partial class CustomizeColorDialog : DialogWindow
    {
        /// <summary>
        /// Scope for a using block. It saves a collection view's current position when it is
        /// created and moves back to that position when it is disposed. Example: with 5 themes and
        /// position 4, the last theme is deleted; MoveCurrentToPosition(4) now points after the
        /// last item, so the view moves to the last item, index 3.
        /// </summary>
        private class PreserveCurrentPositionScope : DisposableObject
        {
            private int Position { get; set; }
            private ICollectionView View { get; set; }

            public PreserveCurrentPositionScope(ICollectionView view)
            {
                View = view;
                Position = view.CurrentPosition;
            }

            protected override void DisposeManagedResources()
            {
                base.DisposeManagedResources();

                View.MoveCurrentToPosition(Position);
                if (View.IsCurrentAfterLast)
                {
                    View.MoveCurrentToLast();
                }
            }
        }

        private ClipboardViewer clipboardViewer;
        /// <summary>
        /// The undo unit that was on top of the undo stack when Apply last ran. The model is clean
        /// only while the stack top is still this unit.
        /// </summary>
        private UndoUnit lastAppliedUndoUnit;

        /// <summary>
        /// The XAML UI may need to call static methods on the current dialog instance. Because the acutal instance of the 
        /// dialog used cannot be determined by the routed commands, this instance is saved during the construction of 
        /// the window instance and used to decouple the XAML UI logic from the window instance.
        /// </summary>
        private static CustomizeColorDialog current;

        public static readonly DependencyProperty ThemeCacheProperty = DependencyProperty.Register("ThemeCache", typeof(ThemeCache), typeof(CustomizeColorDialog));
        public static readonly DependencyProperty IsModelDirtyProperty = DependencyProperty.Register("IsModelDirty", typeof(bool), typeof(CustomizeColorDialog));
        public static readonly DependencyProperty IsInfoBarVisibleProperty = DependencyProperty.Register("IsInfoBarVisible", typeof(bool), typeof(CustomizeColorDialog));

        static CustomizeColorDialog()
        {
            // Registering on the UIElement class lets the New command run from any element, and
            // each call goes to whichever dialog is stored in current. With no open dialog,
            // CanExecute keeps its default of false.
            CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(ApplicationCommands.New, (obj, e) =>
            {
                if (current != null)
                    current.HandleNew(obj, e);
            }, (obj, e) =>
            {
                if (current != null)
                    e.CanExecute = true;
            }));
        }

        public CustomizeColorDialog()
        {
            InitializeComponent();

            // Register undo manager events so we can enable and disable the Apply button as needed.
            UndoManager undoManager = UndoManager.GetUndoManager(this);
            undoManager.TransactionOpened += OnUndoTransactionOpened;
            undoManager.TransactionClosed += OnUndoTransactionClosed;
            undoManager.UndoHistoryChanged += OnUndoHistoryChanged;

            // Command Bindings
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, HandleUndo, CanHandleUndo));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, HandleRedo, CanHandleRedo));
            this.CommandBindings.Add(new CommandBinding(ThemeCommands.FocusSearchBox, HandleFocusSearchBox));

            // Choosing another theme can make the selection differ from ThemeCache.CurrentTheme,
            // so the dirty state is worked out again.
            ThemeList.SelectionChanged += (sender, e) => InvalidateIsModelDirty();

            DialogHelper.HandleTextBoxSelection(this);

            // The info bar follows the IsStockTheme flag of the theme selected in the list.
            SetBinding(IsInfoBarVisibleProperty, new Binding { Source = ThemeList, Path = new PropertyPath("SelectedItem.IsStockTheme") });

            // The last dialog constructed replaces any earlier one as the target of the static
            // command binding.
            current = this;
        }

        /// <summary>
        /// The native window handle only exists after source initialization, so the clipboard
        /// viewer cannot be created in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Register the clipboard viewer so we can observe changes to the clipboard content and
            // enable paste commands as necessary.
            WindowInteropHelper helper = new WindowInteropHelper(this);
            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            clipboardViewer = new ClipboardViewer(source);
            clipboardViewer.ClipboardChanged += OnClipboardChanged;
            // Loads the clipboard content that is already there, because no change notification
            // arrives for it.
            UpdateClipboardContent();
        }

        private void OnUndoTransactionOpened(object sender, EventArgs e)
        {
            UndoManager undoManager = (UndoManager)sender;
            // These units open every transaction. TransactionClosed adds the matching units in
            // reverse order, so each transaction is bracketed by the screen state from before and
            // after it.
            undoManager.Add(new ViewportUndoUnit(this.ColorViewer.ScrollViewer));
            undoManager.Add(new SelectionUndoUnit(this.ColorViewer, true, false));
            undoManager.Add(new SelectionUndoUnit(ThemeList, true, false));
        }

        private void OnUndoTransactionClosed(object sender, EventArgs e)
        {
            UndoManager undoManager = (UndoManager)sender;
            undoManager.Add(new SelectionUndoUnit(ThemeList, false, true));
            undoManager.Add(new SelectionUndoUnit(this.ColorViewer, false, true));
            undoManager.Add(new ViewportUndoUnit(this.ColorViewer.ScrollViewer));
        }

        private void OnUndoHistoryChanged(object sender, EventArgs e)
        {
            InvalidateIsModelDirty();
        }

        private void InvalidateIsModelDirty()
        {
            // Reads ThemeCache, so ThemeCache must be set before the selection or the undo history
            // changes. Example: Apply after three edits records unit U3. One undo makes U2 the
            // top, which differs from U3, so the model is dirty; a redo brings back U3, and the
            // model is clean again if the selected theme is the current one.
            IsModelDirty = UndoManager.GetUndoManager(this).NextUndoUnit != LastAppliedUndoUnit || SelectedTheme != ThemeCache.CurrentTheme;
        }

        private void OnClipboardChanged(object sender, EventArgs e)
        {
            UpdateClipboardContent();
        }

        private void UpdateClipboardContent()
        {
            this.ColorViewer.ClipboardContent.Clear();
            // The list is cleared first, so clipboard content that is not text leaves it empty.
            // The result of TryParseColors is not used; whatever it parsed stays in the list.
            if (System.Windows.Clipboard.ContainsText())
            {
                string text = System.Windows.Clipboard.GetText();
                Microsoft.VisualStudio.Themes.ColorParser.TryParseColors(text, this.ColorViewer.ClipboardContent);
            }
        }

        public ThemeCache ThemeCache
        {
            get { return (ThemeCache)GetValue(ThemeCacheProperty); }
            set { SetValue(ThemeCacheProperty, value); }
        }

        public bool IsModelDirty
        {
            get { return (bool)GetValue(IsModelDirtyProperty); }
            set { SetValue(IsModelDirtyProperty, value); }
        }

        public bool IsInfoBarVisible
        {
            get { return (bool)GetValue(IsInfoBarVisibleProperty); }
            set { SetValue(IsInfoBarVisibleProperty, value); }
        }

        private UndoUnit LastAppliedUndoUnit
        {
            get { return lastAppliedUndoUnit; }
            // The dirty state is only worked out again when the recorded unit really changes.
            set { if (lastAppliedUndoUnit != value) { lastAppliedUndoUnit = value; InvalidateIsModelDirty(); } }
        }

        private ColorTheme SelectedTheme
        {
            get { return ThemeList.SelectedItem as ColorTheme; }
        }

        private void HandleApply(object sender, RoutedEventArgs e)
        {
            this.ThemeCache.Apply(SelectedTheme);
            LastAppliedUndoUnit = UndoManager.GetUndoManager(this).NextUndoUnit;
            // Called again because the setter skips its own recalculation when the stack top has
            // not changed, even though Apply may have changed CurrentTheme.
            InvalidateIsModelDirty();
        }

        private void HandleOK(object sender, RoutedEventArgs e)
        {
            this.ThemeCache.Apply(SelectedTheme);
            // Setting DialogResult to true closes the modal dialog, and OnClosed then keeps the
            // applied changes instead of resetting them.
            DialogResult = true;
        }

        private string GenerateName(string existingName)
        {
            string generatedName = string.Format("{0} - Copy", existingName);
            // Tries "X - Copy", then "X - Copy (2)", "X - Copy (3)" and so on, until a name is not
            // found. Example: if "Dark - Copy" exists but "Dark - Copy (2)" does not, the result
            // is "Dark - Copy (2)". The loop stops when i reaches 1000, and then returns "(999)"
            // without checking it.
            for (int i = 2; i < 1000 && this.ThemeCache.ColorManager.FindThemes(generatedName).Count() > 0; generatedName = string.Format("{0} - Copy ({1})", existingName, i), i++) ;
            return generatedName;
        }

        private void HandleNew(object sender, ExecutedRoutedEventArgs e)
        {
            // Let the user pick a name
            NewThemeDialog dlg = new NewThemeDialog();
            dlg.Owner = this;

            // Needs a selected theme, because its Name is read here.
            dlg.ThemeName = GenerateName(SelectedTheme.Name);
            dlg.BaseThemes = this.ThemeCache.Themes;
            dlg.BaseTheme = SelectedTheme;
            if (dlg.ShowModal() == true)
            {
                UndoManager undoManager = UndoManager.GetUndoManager(this);
                // Adding the theme and selecting it happen in one transaction, so a single undo
                // reverses both.
                using (undoManager.OpenTransaction("New Theme"))
                {
                    // Create the new theme
                    ColorTheme newTheme = new ColorTheme(Guid.NewGuid(), dlg.ThemeName, dlg.BaseTheme);
                    // The new theme goes into both the cache's list and the color manager's
                    // collection, so the list and the manager's themes stay in step.
                    this.ThemeCache.Themes.Add(newTheme);
                    this.ThemeCache.ColorManager.ColorThemes.Add(newTheme);

                    // Make the new theme the selected theme
                    ICollectionView collectionView = CollectionViewSource.GetDefaultView(this.ThemeCache.Themes);
                    collectionView.MoveCurrentTo(newTheme);

                    // If the user started the action by clicking on a color, focus will not change because
                    // of the new theme. Scheduling a focus change after the ListBox has selected the container 
                    // for the new theme.
                    Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() =>
                    {
                        IInputElement element = ThemeList.ItemContainerGenerator.ContainerFromItem(newTheme) as IInputElement;
                        // If the list has not created a container for the new theme yet, the focus
                        // change is skipped.
                        if (element != null)
                            element.Focus();
                    }));
                }
            }
        }

        /// <summary>
        /// Returns a PreserveCurrentPositionScope over the default view of source, for use in a
        /// using block around changes to that collection.
        /// </summary>
        public static IDisposable PreserveCurrentPosition(IEnumerable source)
        {
            return new PreserveCurrentPositionScope(CollectionViewSource.GetDefaultView(source));
        }

        private void HandleDeleteTheme(object sender, RoutedEventArgs e)
        {
            UndoManager undoManager = UndoManager.GetUndoManager(this);
            using (undoManager.OpenTransaction("Delete Theme"))
            using (PreserveCurrentPosition(this.ThemeCache.Themes))
            {
                ColorTheme theme = SelectedTheme;
                // The theme is removed from the same two collections that HandleNew adds it to.
                this.ThemeCache.ColorManager.ColorThemes.Remove(theme);
                this.ThemeCache.Themes.Remove(theme);
            }
        }

        private void HandleImportTheme(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                DefaultExt = "vstheme",
                Filter = "Visual Studio Themes|*.vstheme"
            };

            // Nothing happens if the file dialog is cancelled.
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    UndoManager undoManager = UndoManager.GetUndoManager(this);
                    using (undoManager.OpenTransaction("Import Themes"))
                    using (PreserveCurrentPosition(this.ThemeCache.Themes))
                    {
                        XmlDocument themeDocument = new XmlDocument();
                        themeDocument.Load(dlg.FileName);
                        this.ThemeCache.Import(themeDocument);
                    }
                }
                catch
                {
                    MessageBox.Show("Failed to read the content of the theme.");
                    return;
                }
            }
        }

        private void HandleExportTheme(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog
            {
                DefaultExt = "vstheme",
                Filter = "Visual Studio Themes|*.vstheme"
            };

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    // Exports only the selected theme, as a one-element array.
                    XmlDocument themeDocument = this.ThemeCache.ColorManager.ExportThemes(new[] { SelectedTheme });
                    themeDocument.Save(dlg.FileName);
                }
                catch
                {
                    MessageBox.Show("Failed to write the content of the theme.");
                    return;
                }
            }
        }

        private void CanHandleUndo(object sender, CanExecuteRoutedEventArgs e)
        {
            UndoManager undoManager = UndoManager.GetUndoManager(this);
            // Undo is enabled only while the undo manager has a unit to undo.
            e.CanExecute = undoManager.NextUndoUnit != null;
        }

        private void CanHandleRedo(object sender, CanExecuteRoutedEventArgs e)
        {
            UndoManager undoManager = UndoManager.GetUndoManager(this);
            e.CanExecute = undoManager.NextRedoUnit != null;
        }

        private void HandleUndo(object sender, ExecutedRoutedEventArgs e)
        {
            UndoManager undoManager = UndoManager.GetUndoManager(this);
            undoManager.Undo();
        }

        private void HandleRedo(object sender, ExecutedRoutedEventArgs e)
        {
            UndoManager undoManager = UndoManager.GetUndoManager(this);
            undoManager.Redo();
        }

        private void HandleFocusSearchBox(object sender, ExecutedRoutedEventArgs e)
        {
            Keyboard.Focus(SearchBox);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Any close other than OK, such as Cancel or the window's close button, discards the
            // changes through ThemeCache.Reset.
            if (DialogResult != true)
            {
                this.ThemeCache.Reset();
            }

            UndoManager undoManager = UndoManager.GetUndoManager(this);
            undoManager.Clear();
            // Detaches the three handlers added in the constructor.
            undoManager.TransactionClosed -= OnUndoTransactionClosed;
            undoManager.TransactionOpened -= OnUndoTransactionOpened;
            undoManager.UndoHistoryChanged -= OnUndoHistoryChanged;

            // Clearing current makes the static New binding report CanExecute false again.
            current = null;
        }
    }
}
