using System;

namespace VsColorManager
{
    /// <summary>
    /// Helper method that defines all GUIDs used by this package. This file also defines the
    /// package ID (GuidList.guidThemeManagerPackagePkgString).
    /// </summary>
    internal static class GuidList
    {
        public const string guidThemeManagerPackagePkgString = "46b3817c-b0c3-42d1-8cea-d373f781b21e";
        public const string guidThemeManagerPackageCmdSetString = "042e030b-cf84-4e2b-81b8-5c824c8ce860";

        /// <summary>
        /// The specific UUID (guidThemeManagerPackageCmdSetString) that serves as the ThemeManager
        /// command ID not only in the PkgCmd.vsct file, but elsewhere in this code base. This ID
        /// is not used within the Keyboard dialog, but rather on specific menu item entries.
        /// </summary>
        public static readonly Guid guidThemeManagerPackageCmdSet = new Guid(guidThemeManagerPackageCmdSetString);
    };
}
