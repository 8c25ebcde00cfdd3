namespace VsColorManager
{
    /// <summary>
    /// Defines numeric IDs that relate to commands. Notably cmdidDynamicThemeList is defined here,
    /// which allows themes that are user themes to each have a unique ID (based on theme index) to
    /// update the command text and checked status.
    /// </summary>
    internal static class CommandIDList
    {
        // "Customize Colors..." (anchored at the end of each color menu thereafter the dynamic list)
        public const uint cmdidThemeCustom = 0x200;

        // Dynamic list of themes (sorted) in each color list menu.
        public const uint cmdidDynamicThemeList = 0x2000;
    };
}
