/*
 * GridView column header that works as a sort column. When a SortController is assigned, the
 * header registers with it, and the controller may sort by this header at once if its ColumnID
 * matches a saved sort. Clicking the header picks a direction and asks the controller to sort by
 * it. The controller then sets IsPrimarySortColumn on this header and clears it on the previous
 * one, which is how the next click knows whether to toggle direction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections;

namespace VsColorManager
{
    public class SortableGridViewColumnHeader : GridViewColumnHeader, ISortColumn
    {
        /// <summary>
        /// Assigning a controller triggers registration through OnSortControllerChanged.
        /// </summary>
        public static readonly DependencyProperty SortControllerProperty =
            DependencyProperty.Register("SortController", typeof(ISortController), typeof(SortableGridViewColumnHeader),
            new FrameworkPropertyMetadata(OnSortControllerChanged));

        public static readonly DependencyProperty ListSortDirectionProperty =
            DependencyProperty.Register("ListSortDirection", typeof(ListSortDirection), typeof(SortableGridViewColumnHeader));

        /// <summary>
        /// The comparer should order ascending; a descending sort is produced by the controller.
        /// </summary>
        public static readonly DependencyProperty ComparerProperty = 
            DependencyProperty.Register("Comparer", typeof(IComparer), typeof(SortableGridViewColumnHeader));

        /// <summary>
        /// Set by the controller, not by the header. It decides whether a click toggles the
        /// direction or resets it.
        /// </summary>
        public static readonly DependencyProperty IsPrimarySortColumnProperty = 
            DependencyProperty.Register("IsPrimarySortColumn", typeof(bool), typeof(SortableGridViewColumnHeader));

        /// <summary>
        /// The ID a controller compares with its saved sort column to restore a sort.
        /// </summary>
        public static readonly DependencyProperty ColumnIDProperty = 
            DependencyProperty.Register("ColumnID", typeof(string), typeof(SortableGridViewColumnHeader));
        
        static SortableGridViewColumnHeader()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SortableGridViewColumnHeader),
                new FrameworkPropertyMetadata(typeof(SortableGridViewColumnHeader)));
        }

        #region ISortColumn Members


        public ISortController SortController
        {
            get { return (ISortController)GetValue(SortControllerProperty); }
            set { SetValue(SortControllerProperty, value); }
        }

        public ListSortDirection ListSortDirection
        {
            get { return (ListSortDirection)GetValue(ListSortDirectionProperty); }
            set { SetValue(ListSortDirectionProperty, value); }
        }

        public IComparer Comparer
        {
            get { return (IComparer)GetValue(ComparerProperty); }
            set { SetValue(ComparerProperty, value); }
        }

        public bool IsPrimarySortColumn
        {
            get { return (bool)GetValue(IsPrimarySortColumnProperty); }
            set { SetValue(IsPrimarySortColumnProperty, value); }
        }

        public string ColumnID
        {
            get { return (string)GetValue(ColumnIDProperty); }
            set { SetValue(ColumnIDProperty, value); }
        }

        #endregion
        protected override void OnClick()
        {
            base.OnClick();

            if (SortController != null)
            {
                // Clicking the primary column flips its direction, for example Ascending to
                // Descending. Clicking any other column always starts at Ascending.
                if (IsPrimarySortColumn)
                {
                    ListSortDirection  = (ListSortDirection == ListSortDirection.Ascending) ?
                        ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                else
                {
                    ListSortDirection = ListSortDirection.Ascending;
                }
                // With no controller assigned, a click does nothing beyond the base click
                // behaviour.
                SortController.Sort(this);
            }
        }

        private static void OnSortControllerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var header = (SortableGridViewColumnHeader)obj;
            // Assigning the same controller again does not run this callback, because dependency
            // property callbacks fire only when the value changes. Clearing it to null does not
            // unregister the header.
            var controller = header.SortController;
            if (controller != null)
            {
                controller.Register(header);
            }
        }
    }
}
