using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// Reads and writes the theme manager's values under HKEY_CURRENT_USER\&lt;registryRoot&gt;\ThemeManager,
    /// and tells the top-level windows that the colours have changed.
    /// </summary>
    public static class RegistryAccess
    {
        private const string ThemeManagerKeyName = "ThemeManager";
        private const string ColorTableValueName = "ColorTable";
        private const string ColorTableThemeValueName = "ColorTableTheme";
        private const string CurrentThemeValueName = "CurrentTheme";
        private const string MetadataValueName = "Metadata";
        private const string ColorSortColumnValueName = "ColorSortColumn";
        private const string ColorSortDirectionValueName = "ColorSortDirection";

        // How long SendColorChange lets each window take over WM_SYSCOLORCHANGE, in milliseconds.
        private const int ColorChangeTimeout = 5000;

        public static string GetCurrentThemeName(string registryRoot)
        {
            return ReadValue(registryRoot, CurrentThemeValueName) as string;
        }

        public static string GetColorSortColumn(string registryRoot)
        {
            return ReadValue(registryRoot, ColorSortColumnValueName) as string;
        }

        public static void SetColorSortColumn(string registryRoot, string column)
        {
            using (RegistryKey key = CreateKey(registryRoot))
            {
                key.SetValue(ColorSortColumnValueName, column, RegistryValueKind.String);
            }
        }

        public static ListSortDirection? GetColorSortDirection(string registryRoot)
        {
            // The direction is stored as the enum name; anything that is not one of its names
            // counts as absent.
            string name = ReadValue(registryRoot, ColorSortDirectionValueName) as string;
            ListSortDirection direction;
            if (name != null &&
                Enum.TryParse(name, out direction) &&
                Enum.IsDefined(typeof(ListSortDirection), direction))
            {
                return direction;
            }

            return null;
        }

        public static void SetColorSortDirection(string registryRoot, ListSortDirection direction)
        {
            using (RegistryKey key = CreateKey(registryRoot))
            {
                key.SetValue(ColorSortDirectionValueName, direction.ToString(), RegistryValueKind.String);
            }
        }

        public static byte[] GetRawColorTable(string registryRoot)
        {
            return ReadValue(registryRoot, ColorTableValueName) as byte[];
        }

        public static void ResetColorTable(string registryRoot)
        {
            // With no key there is no table to delete; missing values are skipped too.
            using (RegistryKey key = OpenKey(registryRoot, true))
            {
                if (key != null)
                {
                    key.DeleteValue(ColorTableValueName, false);
                    key.DeleteValue(ColorTableThemeValueName, false);
                }
            }
        }

        public static void WriteColorTable(string registryRoot, string qualifiedName, byte[] table)
        {
            using (RegistryKey key = CreateKey(registryRoot))
            {
                key.SetValue(ColorTableValueName, table, RegistryValueKind.Binary);
                key.SetValue(ColorTableThemeValueName, qualifiedName, RegistryValueKind.String);
            }
        }

        public static void WriteColorMetadata(string registryRoot, ColorManager manager, ColorTheme currentTheme)
        {
            // Only the custom themes are stored; the stock ones come from the bundled file. The
            // export runs before the key opens, so a failure leaves the registry as it was.
            List<ColorTheme> customThemes = manager.ColorThemes.Where(theme => !theme.IsStockTheme).ToList();
            string metadata = manager.ExportThemes(customThemes).OuterXml;

            using (RegistryKey key = CreateKey(registryRoot))
            {
                key.SetValue(CurrentThemeValueName, currentTheme.QualifiedName, RegistryValueKind.String);
                key.SetValue(MetadataValueName, metadata, RegistryValueKind.String);
            }
        }

        public static bool ReadColorMetadata(string registryRoot, ColorManager manager)
        {
            string metadata = ReadValue(registryRoot, MetadataValueName) as string;
            if (metadata == null)
                return false;

            XmlDocument document = new XmlDocument();
            document.LoadXml(metadata);
            manager.ImportThemes(document);
            return true;
        }

        public static void SendColorChange()
        {
            // Returns when every top-level window has handled the message, has timed out, or is
            // hung; the result is not needed.
            IntPtr result;
            NativeMethods.SendMessageTimeout(NativeMethods.HWND_BROADCAST, NativeMethods.WM_SYSCOLORCHANGE,
                IntPtr.Zero, IntPtr.Zero, NativeMethods.SMTO_ABORTIFHUNG, ColorChangeTimeout, out result);
        }

        public static void BroadcastColorChange()
        {
            // Queues the message for every top-level window and returns at once.
            NativeMethods.PostMessage(NativeMethods.HWND_BROADCAST, NativeMethods.WM_SYSCOLORCHANGE,
                IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Reads one value of the ThemeManager key; null when the key or the value is missing.
        /// </summary>
        private static object ReadValue(string registryRoot, string valueName)
        {
            using (RegistryKey key = OpenKey(registryRoot, false))
            {
                return key == null ? null : key.GetValue(valueName);
            }
        }

        /// <summary>
        /// Opens the ThemeManager key; null when it does not exist.
        /// </summary>
        private static RegistryKey OpenKey(string registryRoot, bool writable)
        {
            return Registry.CurrentUser.OpenSubKey(GetKeyName(registryRoot), writable);
        }

        /// <summary>
        /// Opens the ThemeManager key for writing, creating it when it does not exist.
        /// </summary>
        private static RegistryKey CreateKey(string registryRoot)
        {
            return Registry.CurrentUser.CreateSubKey(GetKeyName(registryRoot));
        }

        private static string GetKeyName(string registryRoot)
        {
            return registryRoot + "\\" + ThemeManagerKeyName;
        }
    }
}
