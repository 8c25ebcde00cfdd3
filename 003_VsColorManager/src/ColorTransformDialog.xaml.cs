/*
 * Lets the user preview a colour transform on a set of colour entries and then apply it to them as
 * one undoable step. The constructor wraps each incoming ColorEntry in a TransformingColorEntry.
 * Each time the Transform property is set, or the current transform raises TransformChanged, every
 * wrapper recomputes its preview brush. The Apply button writes the transformed colours back to
 * the original entries inside one undo transaction and then closes the dialog. Subclasses supply
 * the concrete transform, the title, the template and the undo label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    /// <summary>
    /// Interaction logic for ColorTransformDialog.xaml
    /// </summary>
    public partial class ColorTransformDialog : Microsoft.VisualStudio.PlatformUI.DialogWindow
    {
        /// <summary>
        /// Backing store for Colors, created on first access.
        /// </summary>
        private ObservableCollection<TransformingColorEntry> transformingColors;

        #region Dependency Properties

        /// <summary>
        /// The change callback moves the TransformChanged subscription from the old transform to
        /// the new one and refreshes every preview.
        /// </summary>
        public static readonly DependencyProperty TransformProperty =
            DependencyProperty.Register("Transform", typeof(ColorTransform), typeof(ColorTransformDialog),
                new FrameworkPropertyMetadata(OnColorTransformChanged));
        public static readonly DependencyProperty TransformTemplateProperty =
            DependencyProperty.Register("TransformTemplate", typeof(DataTemplate), typeof(ColorTransformDialog));
        public static readonly DependencyProperty TransformDescriptionProperty =
            DependencyProperty.Register("TransformDescription", typeof(string), typeof(ColorTransformDialog));

        #endregion

        #region Constructors

        public ColorTransformDialog(IEnumerable<ColorEntry> colors)
        {
            InitializeComponent();

            // Colors is filled before any subclass constructor sets Transform, so the first
            // transform assignment already has entries to preview.
            foreach (var entry in colors)
            {
                Colors.Add(new TransformingColorEntry(entry));
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Created on demand, so Colors never returns null. An empty input sequence leaves it
        /// empty, and both refresh and apply then do nothing.
        /// </summary>
        public IList<TransformingColorEntry> Colors
        {
            get { return transformingColors ?? (transformingColors = new ObservableCollection<TransformingColorEntry>()); }
        }

        public ColorTransform Transform
        {
            get { return (ColorTransform)GetValue(TransformProperty); }
            set { base.SetValue(TransformProperty, value); }
        }

        public DataTemplate TransformTemplate
        {
            get { return (DataTemplate)GetValue(TransformTemplateProperty); }
            set { base.SetValue(TransformTemplateProperty, value); }
        }

        public string TransformDescription
        {
            get { return (string)GetValue(TransformDescriptionProperty); }
            set { base.SetValue(TransformDescriptionProperty, value); }
        }

        #endregion
        #region Event Handlers

        private void OnTransformChanged(object sender, EventArgs e)
        {
            foreach (TransformingColorEntry entry in Colors)
            {
                entry.Update(Transform);
            }
        }

        /// <summary>
        /// Unsubscribing the old transform keeps a transform that is no longer current from
        /// refreshing this dialog's previews.
        /// </summary>
        private static void OnColorTransformChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (ColorTransformDialog)obj;
            var oldTransform = e.OldValue as ColorTransform;
            var newTransform = e.NewValue as ColorTransform;
            if (oldTransform != null)
            {
                oldTransform.TransformChanged -= dialog.OnTransformChanged;
            }
            if (newTransform != null)
            {
                newTransform.TransformChanged += dialog.OnTransformChanged;
            }
            // The previews are refreshed right away, because assigning a new transform raises no
            // TransformChanged event of its own.
            dialog.OnTransformChanged(null, EventArgs.Empty);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Virtual so that each transform dialog can record its own undo label.
        /// </summary>
        protected virtual UndoTransaction CreateUndoTransaction()
        {
            var manager = UndoManager.GetUndoManager(this);
            return manager.OpenTransaction("Transform Colors");
        }

        #endregion

        #region Private Methods

        private void HandleApply(object sender, RoutedEventArgs e)
        {
            // Every entry is changed inside one transaction, so a single undo reverts the whole
            // batch. Disposing the transaction ends it before the dialog closes.
            using (var transaction = CreateUndoTransaction())
            {
                foreach (TransformingColorEntry entry in Colors)
                {
                    entry.Apply(Transform);
                }
            }

            // Setting DialogResult on a modal window closes it and returns true to the caller.
            this.DialogResult = true;
        }

        #endregion
    }
}
