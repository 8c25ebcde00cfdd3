using System;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// A change applied to colours, set through dependency properties; TransformChanged tells
    /// previews to update whenever one of them changes.
    /// </summary>
    public abstract class ColorTransform : DependencyObject
    {
        public event EventHandler TransformChanged;

        public abstract Color Convert(Color color);

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Every property of a transform changes its result.
            EventHandler handler = TransformChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
