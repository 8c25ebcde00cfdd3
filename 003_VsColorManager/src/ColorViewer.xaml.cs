/*
 * Shows a theme's colour entries in a sortable, filterable list and acts on the selection through
 * commands. Copy puts the selected colours on the system clipboard as text. Paste writes
 * ClipboardContent into the list, and the Colorize and Modify HSL commands open transform dialogs.
 * Sorting is coordinated with column headers through ISortController: headers register themselves,
 * and a click calls Sort. Sort records the column's ID and direction in dependency properties so
 * that the same column's sort can be restored later. Changes to ColorTheme or Filter re-apply the
 * filter to the default collection view of the theme's colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.VisualStudio.Themes;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Collections;
using Microsoft.VisualStudio.PlatformUI;

namespace VsColorManager
{
    /// <summary>
    /// Interaction logic for ColorViewer.xaml
    /// </summary>
    public partial class ColorViewer : ListView, ISortController
    {
        /// <summary>
        /// Column ID constants; they are matched against SortColumnID when headers register.
        /// </summary>
        public const string NameColumnID = "Name";

        public const string ColorColumnID = "Color";

        /// <summary>
        /// Colours available to Paste. Paste is enabled only while this list is non-empty.
        /// </summary>
        private List<ColorReference> clipboardContent;

        private List<ISortColumn> sortColumns;

        /// <summary>
        /// A change to either ColorTheme or Filter runs the same callback, so the filter is set
        /// again whichever one changes last.
        /// </summary>
        public static readonly DependencyProperty ColorThemeProperty =
            DependencyProperty.Register("ColorTheme", typeof(ColorTheme), typeof(ColorViewer),
                new FrameworkPropertyMetadata(OnThemeOrFilterChanged));
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(ColorViewer),
                new FrameworkPropertyMetadata(true));
        /// <summary>
        /// Last sort column and direction. Register reads them to restore a sort, and Sort writes
        /// them after each sort.
        /// </summary>
        public static readonly DependencyProperty SortColumnIDProperty =
            DependencyProperty.Register("SortColumnID", typeof(string), typeof(ColorViewer));
        public static readonly DependencyProperty SortColumnDirectionProperty =
            DependencyProperty.Register("SortColumnDirection", typeof(ListSortDirection), typeof(ColorViewer));
        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register("Filter", typeof(Predicate<object>), typeof(ColorViewer),
                new FrameworkPropertyMetadata(OnThemeOrFilterChanged));

        public ColorViewer()
        {
            InitializeComponent();

            // The transform commands check IsEditable in their CanExecute handlers; Copy does not,
            // so a read-only viewer can still copy.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnCopy, OnCanCopy));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnPaste, OnCanPaste));
            CommandBindings.Add(new CommandBinding(ThemeCommands.ModifyHSL, HandleModifyHSL, CanHandleModifyHSL));
            CommandBindings.Add(new CommandBinding(ThemeCommands.Colorize, HandleColorize, CanHandleColorize));
        }

        #region Public Properties

        public ColorTheme ColorTheme
        {
            get { return (ColorTheme)GetValue(ColorThemeProperty); }
            set { SetValue(ColorThemeProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public string SortColumnID
        {
            get { return (string)GetValue(SortColumnIDProperty); }
            set { SetValue(SortColumnIDProperty, value); }
        }

        public ListSortDirection SortColumnDirection
        {
            get { return (ListSortDirection)GetValue(SortColumnDirectionProperty); }
            set { SetValue(SortColumnDirectionProperty, value); }
        }

        public Predicate<object> Filter
        {
            get { return (Predicate<object>)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        #endregion

        #region Public Methods

        public IList<ColorReference> ClipboardContent
        {
            get { return clipboardContent ?? (clipboardContent = new List<ColorReference>()); }
        }

        #endregion
        #region Override Methods

        /// <summary>
        /// A new ItemsSource is sorted immediately by the current sort column, if there is one.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (ItemsSource != null)
            {
                PerformSort();
            }
        }

        #endregion
        #region Children and Event Handlers

        private static void OnThemeOrFilterChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var colorViewer = (ColorViewer)obj;

            var theme = colorViewer.ColorTheme;
            if (theme != null)
            {
                // GetDefaultView returns the view shared by every consumer of theme.Colors, so
                // this filter affects each control bound to that default view. If no theme is set
                // yet, the filter is applied when a theme arrives.
                var view = (ListCollectionView)CollectionViewSource.GetDefaultView(theme.Colors);
                view.Filter = colorViewer.Filter;
            }
        }

        #region Command Handlers

        private void CanHandleModifyHSL(object sender, CanExecuteRoutedEventArgs e)
        {
            // The transform commands need an editable viewer and at least one selected entry.
            e.CanExecute = IsEditable && SelectedItems.Count > 0;
        }

        private void HandleModifyHSL(object sender, ExecutedRoutedEventArgs e)
        {
            // ShowModal blocks until the dialog closes. The dialog applies the changes itself, so
            // no result is read here.
            var dialog = new RotationColorTransformDialog(SelectedItems.Cast<ColorEntry>());
            dialog.ShowModal();
        }

        private void CanHandleColorize(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsEditable && SelectedItems.Count > 0;
        }

        private void HandleColorize(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new ColorizeColorTransformDialog(SelectedItems.Cast<ColorEntry>());
            dialog.ShowModal();
        }

        private void OnCanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedItems.Count > 0;
        }

        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            var strings = new List<string>(SelectedItems.Count);
            // Walking Items rather than SelectedItems puts the copied colours in display order,
            // not in the order they were selected.
            foreach (ColorEntry entry in Items)
            {
                if (SelectedItems.Contains(entry))
                {
                    if (entry.IsSystemColor)
                    {
                        strings.Add(entry.SystemColor.ToString());
                    }
                    else
                    {
                        // Alpha is dropped. For example, R=255, G=0, B=16 gives "#ff0010".
                        strings.Add(String.Format("#{0:x2}{1:x2}{2:x2}", entry.Color.R, entry.Color.G, entry.Color.B));
                    }
                }
            }
            // With two selected entries the result reads like "#ff0010,#000000".
            string text = String.Join(",", strings.ToArray());
            Clipboard.SetText(text);
        }

        private void OnCanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // The Count > 0 check also prevents division by zero in OnPaste's modulo test.
            e.CanExecute = IsEditable && SelectedIndex >= 0 && ClipboardContent.Count > 0;
        }

        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            var manager = UndoManager.GetUndoManager(this);
            using (var transaction = manager.OpenTransaction("Paste Colors"))
            {
                int startIndex = SelectedIndex;
                int pasteCount = SelectedItems.Count;
                // If the selection size is a multiple of the clipboard size, the clipboard is
                // repeated across the selection: 4 selected and 2 copied gives 0%2 == 0.
                // Otherwise, for example 3 selected and 2 copied, the colours are pasted starting
                // at the first selected index.
                if (pasteCount % ClipboardContent.Count == 0)
                {
                    PasteIntoSelection();
                }
                else
                {
                    PasteAt(startIndex);
                }
            }
        }

        private void PasteAt(int startIndex)
        {
            var pastedColors = new List<ColorEntry>();
            // Stops at whichever comes first, the end of the clipboard or the end of the list.
            // With 2 colours and a start index at the last item, only that one item changes.
            for (int offset = 0; offset < ClipboardContent.Count && startIndex + offset < Items.Count; offset++)
            {
                ColorEntry dest = (ColorEntry)Items[startIndex + offset];
                // SystemColor is assigned before Color, matching the order in PasteIntoSelection.
                dest.SystemColor = ClipboardContent[offset].SystemColor;
                dest.Color = ClipboardContent[offset].Color;
                pastedColors.Add(dest);
            }
            // The pasted range becomes the new selection, replacing the old one.
            SetSelectedItems(pastedColors);
        }

        private void PasteIntoSelection()
        {
            for (int i = 0; i < SelectedItems.Count; i++)
            {
                var dest = (ColorEntry)SelectedItems[i];
                // The modulo cycles the clipboard. With 4 selected and 2 copied, the targets
                // receive sources 0, 1, 0, 1.
                var source = ClipboardContent[i % ClipboardContent.Count];

                dest.SystemColor = source.SystemColor;
                dest.Color = source.Color;
            }
        }

        #endregion 

        #endregion

        #region Private Properties

        /// <summary>
        /// Looked up with FindDescendant on every access; the result is not cached.
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get { return this.FindDescendant<ScrollViewer>(); }
        }

        private ISortColumn CurrentSortColumn { get; set; }

        private List<ISortColumn> SortColumns
        {
            get { return sortColumns ?? (sortColumns = new List<ISortColumn>()); }
        }

        #endregion

        #region Public Methods

        public void Register(ISortColumn column)
        {
            SortColumns.Add(column);
            // A header whose ID matches the saved SortColumnID takes the saved direction and is
            // sorted at once. This restores the earlier sort when headers register.
            if (column.ColumnID == SortColumnID)
            {
                column.ListSortDirection = SortColumnDirection;
                Sort(column);
            }
        }

        public void Sort(ISortColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            // Only the previous primary column is cleared. Sorting the same column again just
            // re-sorts it.
            if (CurrentSortColumn != null && CurrentSortColumn != column)
            {
                CurrentSortColumn.IsPrimarySortColumn = false;
            }
            CurrentSortColumn = column;
            column.IsPrimarySortColumn = true;

            PerformSort();

            // Written after sorting, so bindings on these properties see the column and direction
            // that were actually applied.
            SortColumnID = column.ColumnID;
            SortColumnDirection = column.ListSortDirection;
        }

        #endregion
        #region Private methods

        private void PerformSort()
        {
            ISortColumn sortColumn = CurrentSortColumn;
            if (sortColumn != null)
            {
                // A comparer that implements IPreprocessComparer receives the whole source before
                // any comparison, so it can prepare data for the sort.
                var preprocessComparer = sortColumn.Comparer as IPreprocessComparer;
                if (preprocessComparer != null)
                {
                    preprocessComparer.Preprocess(ItemsSource);
                }

                // Sorts ItemsSource in place through SortHelper. The direction is applied by the
                // wrapper comparer, so column comparers only need to order ascending.
                Microsoft.VisualStudio.Themes.SortHelper.Sort(ItemsSource, new OrderableComparer(sortColumn.ListSortDirection, sortColumn.Comparer));
            }
        }

        #endregion
        #region Private Types

        /// <summary>
        /// Wraps a column comparer and flips its result for descending order.
        /// </summary>
        private class OrderableComparer : IComparer
        {
            public OrderableComparer(ListSortDirection direction, IComparer comparer)
            {
                Direction = direction;
                Comparer = comparer;
            }
            private ListSortDirection Direction
            {
                get; set;
            }

            private IComparer Comparer
            {
                get; set;
            }

            #region IComparer Members

            public int Compare(object x, object y)
            {
                int result = Comparer.Compare(x, y);
                if (Direction == ListSortDirection.Descending)
                {
                    // Negating the result reverses the order. For example, 3 becomes -3, so x
                    // sorts after y.
                    result = -result;
                }
                return result;
            }

            #endregion
        }
        #endregion

    }
}
