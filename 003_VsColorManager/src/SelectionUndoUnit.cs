using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Records a list box's selected items when made and selects them again on undo, on redo, or
    /// both, as its flags say. Recorded items no longer in the list are left out.
    /// </summary>
    public class SelectionUndoUnit : UndoUnit
    {
        private readonly ListBox listBox;
        private readonly bool restoreOnUndo;
        private readonly bool restoreOnRedo;
        private readonly List<object> selectedItems;

        public SelectionUndoUnit(ListBox listBox, bool restoreOnUndo, bool restoreOnRedo)
        {
            this.listBox = listBox;
            this.restoreOnUndo = restoreOnUndo;
            this.restoreOnRedo = restoreOnRedo;
            selectedItems = listBox.SelectedItems.Cast<object>().ToList();
        }

        public override void Undo()
        {
            if (restoreOnUndo)
            {
                Restore();
            }
        }

        public override void Redo()
        {
            if (restoreOnRedo)
            {
                Restore();
            }
        }

        private void Restore()
        {
            // Only the multiple selection modes allow SelectedItems to be changed.
            if (listBox.SelectionMode == SelectionMode.Single)
            {
                listBox.SelectedItem = selectedItems.FirstOrDefault(item => listBox.Items.Contains(item));
            }
            else
            {
                listBox.SelectedItems.Clear();
                foreach (object item in selectedItems)
                {
                    if (listBox.Items.Contains(item))
                    {
                        listBox.SelectedItems.Add(item);
                    }
                }
            }
        }
    }
}
