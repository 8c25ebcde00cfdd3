/*
 * Holds the resource keys used to find templates for color entries, groups, themes and the two
 * color transforms. Each key pairs this class's type with a fixed id. ComponentResourceKey
 * instances with the same type and id are equal, so XAML lookups can match them.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    public static class TemplateKeys
    {
        public static ResourceKey ColorEntryTemplateKey = new ComponentResourceKey(typeof(TemplateKeys), "ColorEntryTemplate");
        public static ResourceKey ColorGroupTemplateKey = new ComponentResourceKey(typeof(TemplateKeys), "ColorGroupTemplate");
        public static ResourceKey ColorThemeTemplateKey = new ComponentResourceKey(typeof(TemplateKeys), "ColorThemeTemplate");
        public static ResourceKey RotationColorTransformTemplateKey = new ComponentResourceKey(typeof(TemplateKeys), "RotationColorTransformTemplate");
        public static ResourceKey ColorizeColorTransformTemplateKey = new ComponentResourceKey(typeof(TemplateKeys), "ColorizeColorTransformTemplate");
    }
}
