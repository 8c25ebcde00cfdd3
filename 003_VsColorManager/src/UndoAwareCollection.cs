using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// An observable collection whose changes are recorded in the global undo history. Changes made
    /// outside a transaction, such as loading, are not recorded.
    /// </summary>
    public class UndoAwareCollection<T> : ObservableCollection<T>
    {
        #region Overrides

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Record(() => RemoveAt(index), () => Insert(index, item));
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            Record(() => Insert(index, item), () => RemoveAt(index));
        }

        protected override void SetItem(int index, T item)
        {
            T oldItem = this[index];
            base.SetItem(index, item);
            Record(() => this[index] = oldItem, () => this[index] = item);
        }

        protected override void ClearItems()
        {
            List<T> oldItems = this.ToList();
            base.ClearItems();
            Record(() => oldItems.ForEach(Add), Clear);
        }

        #endregion

        /// <summary>
        /// Undoing and redoing go through the collection's own methods; no transaction is open
        /// then, so they record nothing.
        /// </summary>
        private static void Record(Action undo, Action redo)
        {
            UndoManager.GlobalUndoManager.Add(new CollectionUndoUnit(undo, redo));
        }

        #region Private Types

        /// <summary>
        /// One change of the collection, held as the actions that take it back and make it again.
        /// </summary>
        private class CollectionUndoUnit : UndoUnit
        {
            private readonly Action undo;
            private readonly Action redo;

            public CollectionUndoUnit(Action undo, Action redo)
            {
                this.undo = undo;
                this.redo = redo;
            }

            public override void Undo()
            {
                undo();
            }

            public override void Redo()
            {
                redo();
            }
        }

        #endregion
    }
}
