using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// The one undo history of the colour editor. Changes are recorded only while a transaction is
    /// open, and each closed transaction is one undo step.
    /// </summary>
    public class UndoManager
    {
        private static readonly UndoManager globalUndoManager = new UndoManager();

        private readonly Stack<UndoUnit> undoStack = new Stack<UndoUnit>();
        private readonly Stack<UndoUnit> redoStack = new Stack<UndoUnit>();
        private UndoTransaction openTransaction;

        private UndoManager()
        {
        }

        /// <summary>
        /// Raised after a transaction opens; units added by the handlers go into it.
        /// </summary>
        public event EventHandler TransactionOpened;

        /// <summary>
        /// Raised while a transaction is closing but still open; units added by the handlers go
        /// into it.
        /// </summary>
        public event EventHandler TransactionClosed;

        public event EventHandler UndoHistoryChanged;

        public static UndoManager GlobalUndoManager
        {
            get { return globalUndoManager; }
        }

        /// <summary>
        /// Every element shares the global history.
        /// </summary>
        public static UndoManager GetUndoManager(DependencyObject element)
        {
            return globalUndoManager;
        }

        public UndoUnit NextUndoUnit
        {
            get { return undoStack.Count > 0 ? undoStack.Peek() : null; }
        }

        public UndoUnit NextRedoUnit
        {
            get { return redoStack.Count > 0 ? redoStack.Peek() : null; }
        }

        /// <summary>
        /// Opens a transaction that lasts until it is disposed. The name describes the step; nothing
        /// shows it, so it is not kept. Transactions do not nest.
        /// </summary>
        public UndoTransaction OpenTransaction(string name)
        {
            if (openTransaction != null)
            {
                throw new InvalidOperationException("An undo transaction is already open.");
            }

            openTransaction = new UndoTransaction(this);
            try
            {
                Raise(TransactionOpened);
            }
            catch
            {
                // Nobody gets the transaction to dispose, so it must not stay open.
                openTransaction = null;
                throw;
            }
            return openTransaction;
        }

        /// <summary>
        /// Records the unit in the open transaction; with none open, nothing is recorded.
        /// </summary>
        public void Add(UndoUnit unit)
        {
            if (openTransaction != null)
            {
                openTransaction.Add(unit);
            }
        }

        public void Undo()
        {
            if (undoStack.Count > 0)
            {
                UndoUnit unit = undoStack.Pop();
                unit.Undo();
                redoStack.Push(unit);
                Raise(UndoHistoryChanged);
            }
        }

        public void Redo()
        {
            if (redoStack.Count > 0)
            {
                UndoUnit unit = redoStack.Pop();
                unit.Redo();
                undoStack.Push(unit);
                Raise(UndoHistoryChanged);
            }
        }

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
            Raise(UndoHistoryChanged);
        }

        /// <summary>
        /// Called by UndoTransaction.Dispose. A second dispose, or one of a transaction that is no
        /// longer open, does nothing.
        /// </summary>
        internal void CloseTransaction(UndoTransaction transaction)
        {
            if (transaction != openTransaction)
            {
                return;
            }

            try
            {
                Raise(TransactionClosed);
            }
            finally
            {
                // The step is recorded even if a handler throws, so the manager is never left
                // with a transaction open.
                openTransaction = null;
                undoStack.Push(transaction);
                redoStack.Clear();
                Raise(UndoHistoryChanged);
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
