/*
 * Contract for a sortable column: its ID, sort direction, comparer, and whether it is the primary
 * sort column.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.PlatformUI;

namespace VsColorManager
{
    public interface ISortColumn
    {
        ListSortDirection ListSortDirection { get; set; }

        IComparer Comparer { get; }

        bool IsPrimarySortColumn { get; set; }

        string ColumnID { get; }
    }
}
