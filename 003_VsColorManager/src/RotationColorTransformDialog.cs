/*
 * Transform dialog that uses RotationColorTransform to rotate hue and adjust saturation and
 * lightness. It sets the title, description and template resource, and records its changes under
 * the undo label "Modify Hue/Saturation/Lightness".
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.Themes;
using System.Windows;

namespace VsColorManager
{
    internal class RotationColorTransformDialog : ColorTransformDialog
    {
        public RotationColorTransformDialog(IEnumerable<ColorEntry> colors)
            : base(colors)
        {
            Title = "Modify Hue/Saturation/Lightness";
            Transform = new RotationColorTransform();
            TransformDescription = "Rotates the hue of each color by the specified number of degrees, and increases or decreases the saturation and lightness by the specified percent.";

            // A dynamic resource reference, so the template updates if that resource is replaced.
            this.SetResourceReference(TransformTemplateProperty, TemplateKeys.RotationColorTransformTemplateKey);
        }

        protected override UndoTransaction CreateUndoTransaction()
        {
            var manager = UndoManager.GetUndoManager(this);
            return manager.OpenTransaction("Modify Hue/Saturation/Lightness");
        }
    }
}
