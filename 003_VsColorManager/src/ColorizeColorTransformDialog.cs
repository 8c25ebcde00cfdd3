/*
 * Transform dialog that uses ColorizeColorTransform to give each selected colour a new hue. It
 * sets the title, description and template resource, and records its changes under the undo label
 * "Colorize".
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.Themes;
using System.Windows;

namespace VsColorManager
{
    internal class ColorizeColorTransformDialog : ColorTransformDialog
    {
        public ColorizeColorTransformDialog(IEnumerable<ColorEntry> colors)
            : base(colors)
        {
            Title = "Colorize";
            Transform = new ColorizeColorTransform();
            TransformDescription = "Assigns a new hue to each color.";

            // SetResourceReference looks the key up dynamically, so the template follows later
            // changes to that resource.
            this.SetResourceReference(TransformTemplateProperty, TemplateKeys.ColorizeColorTransformTemplateKey);
        }

        protected override UndoTransaction CreateUndoTransaction()
        {
            var manager = UndoManager.GetUndoManager(this);
            return manager.OpenTransaction("Colorize");
        }
    }
}
