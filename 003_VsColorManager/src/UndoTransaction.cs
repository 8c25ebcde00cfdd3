using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// The units recorded between UndoManager.OpenTransaction and Dispose, undone and redone as one
    /// step. Disposing closes it and puts it on the manager's undo stack.
    /// </summary>
    public class UndoTransaction : UndoUnit, IDisposable
    {
        private readonly UndoManager manager;
        private readonly List<UndoUnit> units = new List<UndoUnit>();

        internal UndoTransaction(UndoManager manager)
        {
            this.manager = manager;
        }

        internal void Add(UndoUnit unit)
        {
            units.Add(unit);
        }

        public override void Undo()
        {
            // Last change first, so each unit finds the state it left behind.
            for (int i = units.Count - 1; i >= 0; i--)
            {
                units[i].Undo();
            }
        }

        public override void Redo()
        {
            foreach (UndoUnit unit in units)
            {
                unit.Redo();
            }
        }

        public void Dispose()
        {
            manager.CloseTransaction(this);
        }
    }
}
