using System.Windows.Controls;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Records a scroll viewer's offsets when made and scrolls back to them on undo and on redo.
    /// A null scroll viewer (a control whose template is not applied yet) makes a unit that does
    /// nothing.
    /// </summary>
    public class ViewportUndoUnit : UndoUnit
    {
        private readonly ScrollViewer scrollViewer;
        private readonly double horizontalOffset;
        private readonly double verticalOffset;

        public ViewportUndoUnit(ScrollViewer scrollViewer)
        {
            this.scrollViewer = scrollViewer;
            if (scrollViewer != null)
            {
                horizontalOffset = scrollViewer.HorizontalOffset;
                verticalOffset = scrollViewer.VerticalOffset;
            }
        }

        public override void Undo()
        {
            Restore();
        }

        public override void Redo()
        {
            Restore();
        }

        private void Restore()
        {
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToHorizontalOffset(horizontalOffset);
                scrollViewer.ScrollToVerticalOffset(verticalOffset);
            }
        }
    }
}
