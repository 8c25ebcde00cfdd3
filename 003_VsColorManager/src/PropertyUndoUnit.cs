using System.Windows;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// A change of one dependency property: undo sets the old value back, redo sets the new one.
    /// </summary>
    public class PropertyUndoUnit : UndoUnit
    {
        private readonly DependencyObject target;
        private readonly DependencyProperty property;
        private readonly object oldValue;
        private readonly object newValue;

        public PropertyUndoUnit(DependencyObject target, DependencyProperty property, object oldValue, object newValue)
        {
            this.target = target;
            this.property = property;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public override void Undo()
        {
            target.SetValue(property, oldValue);
        }

        public override void Redo()
        {
            target.SetValue(property, newValue);
        }
    }
}
