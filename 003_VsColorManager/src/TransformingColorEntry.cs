/*
 * Pairs a colour entry with a preview brush that shows the result of a transform. Update
 * recomputes the preview from the entry's current colour without changing the entry. Apply writes
 * the transformed colour into the entry.
 */
using System;
using System.Text;
using System.Windows;
using Microsoft.VisualStudio.Themes;
using System.Windows.Media;

namespace VsColorManager
{
    public class TransformingColorEntry : DependencyObject
    {
        public TransformingColorEntry(ColorEntry entry)
        {
            OriginalEntry = entry;
            // The preview starts as the entry's current brush, so the dialog shows the unchanged
            // colour until a transform runs.
            NewBrush = entry.Brush;
        }

        /// <summary>
        /// Both properties are read-only from outside; only this class or subclasses can change
        /// them.
        /// </summary>
        protected static readonly DependencyPropertyKey OriginalEntryPropertyKey =
            DependencyProperty.RegisterReadOnly("OriginalEntry",
                typeof(ColorEntry), typeof(TransformingColorEntry),
                new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty OriginalEntryProperty = OriginalEntryPropertyKey.DependencyProperty;
        public ColorEntry OriginalEntry
        {
            get { return (ColorEntry)GetValue(OriginalEntryProperty); }
            protected set
            { SetValue(OriginalEntryPropertyKey, value); }
        }

        protected static readonly DependencyPropertyKey NewBrushPropertyKey =
            DependencyProperty.RegisterReadOnly("NewBrush",
                typeof(Brush), typeof(TransformingColorEntry),
                new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty NewBrushProperty = NewBrushPropertyKey.DependencyProperty;
        public Brush NewBrush
        {
            get { return (Brush)GetValue(NewBrushProperty); }
            protected set { SetValue(NewBrushPropertyKey, value); }
        }

        public void Update(ColorTransform transform)
        {
            // The entry itself is never modified, so repeated updates always start from the same
            // base colour rather than building on earlier previews.
            Color color = transform.Convert(OriginalEntry.Color);
            SolidColorBrush newBrush = new SolidColorBrush(color);
            // A frozen brush cannot be modified and can be used from any thread.
            newBrush.Freeze();
            NewBrush = newBrush;
        }

        public void Apply(ColorTransform transform)
        {
            // The conversion starts from the same colour that Update previews, so the applied
            // result matches what the user saw.
            OriginalEntry.Color = transform.Convert(OriginalEntry.Color);
            // The entry stops following a system colour and keeps the fixed colour it was just
            // given.
            OriginalEntry.SystemColor = SystemColor.None;
        }
    }
}
