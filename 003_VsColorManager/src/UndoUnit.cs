namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// One step that the undo manager can take back and make again.
    /// </summary>
    public abstract class UndoUnit
    {
        public abstract void Undo();

        public abstract void Redo();
    }
}
