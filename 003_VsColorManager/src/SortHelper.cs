using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Sorts and groups a collection through its default view, which every control bound to the
    /// collection shares. A null collection has no view and is left alone.
    /// </summary>
    public static class SortHelper
    {
        /// <summary>
        /// Replaces the view's sort descriptions with the given ones, in order.
        /// </summary>
        public static void Sort(IEnumerable source, params SortDescription[] sortDescriptions)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(source);
            if (view == null)
                return;

            // Refreshes the view once, after all descriptions are in place.
            using (view.DeferRefresh())
            {
                view.SortDescriptions.Clear();
                foreach (SortDescription sortDescription in sortDescriptions)
                {
                    view.SortDescriptions.Add(sortDescription);
                }
            }
        }

        /// <summary>
        /// Replaces the view's sort descriptions with one on the given property path.
        /// </summary>
        public static void Sort(IEnumerable source, string propertyName, ListSortDirection direction)
        {
            Sort(source, new SortDescription(propertyName, direction));
        }

        /// <summary>
        /// Sorts the view with the comparer; the view of a list is a ListCollectionView, whose
        /// custom sort replaces any sort descriptions.
        /// </summary>
        public static void Sort(IEnumerable source, IComparer comparer)
        {
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(source);
            if (view == null)
                return;

            view.CustomSort = comparer;
        }

        /// <summary>
        /// Replaces the view's groups with one grouping by the given property path.
        /// </summary>
        public static void Group(IEnumerable source, string propertyName)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(source);
            if (view == null)
                return;

            using (view.DeferRefresh())
            {
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(new PropertyGroupDescription(propertyName));
            }
        }
    }
}
