using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Data;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Themes;

//
// EXTRA REFERENCES NEEDED (TOOLS -> SELECT REFERENCES -> BROWSE):
//
// System.Design.dll
// System.dll
// System.Windows.dll (PresentationFramework)
// WindowsBase.dll
// %VSSDK%\VisualStudioIntegration\Common\Assemblies\v4.0\Microsoft.VisualStudio.Shell.Interop.dll
// %VSSDK%\VisualStudioIntegration\Common\Assemblies\v4.0\Microsoft.VisualStudio.Shell.10.0.dll
// %VSSDK%\VisualStudioIntegration\Common\Assemblies\v4.0\Microsoft.VisualStudio.Shell.Interop.9.0.dll
// %MYTHEMING%\ThemeManagerUI.dll
// %MYTHEMING%\VsColorManager.dll
//

namespace VsColorManager
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]  
    [SuppressMessage(
        "StyleCop.CSharp.ReadabilityRules",
        "SA1118:ParameterMustNotSpanMultipleLines",
        Justification = "Making readable.")]
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideAutoLoad(UIContextGuids80.SolutionExists)]
    [ProvideAutoLoad(UIContextGuids80.NoSolution)]
    [Guid(GuidList.guidThemeManagerPackagePkgString)]
    [SuppressMessage(
        "Microsoft.StyleCop.CSharp.DocumentationRules",
        "SA1650:ElementDocumentationMustBeSpelledCorrectly",
        Justification = "ctmenu is correct.")]
    public sealed class ThemeManagerPackage : Package, IVsBroadcastMessageEvents
    {
        /// <summary>
        /// Our dynamic theme list is initialized with this constant randomly large number. Their
        /// command names are raw (e.g. '8195') meaning they will not show up in the Keyboard dialog
        /// or on a menu, which is fine, but to avoid reusing guids I have this upper limit.
        /// </summary>
        private const int MaxDynamicThemes = 1000;

        private static ThemeCache themeCache;
        private uint adviseBroadcastMessagesCookie;

        /// <summary>
        /// Gets the ThemeCache which the package holds.
        /// </summary>
        internal static ThemeCache ThemeCache
        {
            get { return themeCache; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        #region Package Members

        [SuppressMessage(
            "Microsoft.Usage",
            "CA1806:DoNotIgnoreMethodResults",
            MessageId = "VsColorManager.CustomizeColorDialog.#InitializeComponent()",
            Justification = "Dialog is not the sole / owning window here.")]
        protected override void Initialize()
        {
            base.Initialize();

            // The cache must exist before any command is registered, because the query-status and
            // click handlers read it through the static ThemeCache property.
            themeCache = new ThemeCache(this.GetRegistryRoot());
            // Brings the raw colors in line with the cache once at load, the same step repeated on
            // every system color change.
            ThemeCache.SynchronizeRawColors();

            var mcs = this.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (mcs != null)
            {
                this.InitializeDynamicThemeList(mcs);

                var customizeColorsCommandID = new CommandID(
                    GuidList.guidThemeManagerPackageCmdSet,
                    (int)CommandIDList.cmdidThemeCustom);
                var customizeColorsCommand = new MenuCommand(
                    new EventHandler(OnClickCustomizeColors), customizeColorsCommandID);
                mcs.AddCommand(customizeColorsCommand);
            }

            var shell = GetGlobalService(typeof(SVsShell)) as IVsShell;
            if (shell != null)
            {
                // The cookie returned here is what Dispose passes back to unadvise; it stays zero
                // if the shell service was not available.
                shell.AdviseBroadcastMessages(this, out this.adviseBroadcastMessagesCookie);
            }
        }

        [SuppressMessage(
            "Microsoft.Usage",
            "CA1816:CallGCSuppressFinalizeCorrectly",
            Justification = "We're just unregistering a package event.")]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var shell = GetGlobalService(typeof(SVsShell)) as IVsShell;
                // A zero cookie means no advise was made, so unadvising is skipped.
                if (shell != null && this.adviseBroadcastMessagesCookie != 0)
                {
                    shell.UnadviseBroadcastMessages(this.adviseBroadcastMessagesCookie);
                }
            }

            // Runs after unadvising so the shell stops calling back into a package that is being
            // torn down.
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Called by VS once on initialization, to create the dynamic theme list.
        /// </summary>
        private void InitializeDynamicThemeList(OleMenuCommandService mcs)
        {
            // Registers a fixed block of MaxDynamicThemes commands up front; themes beyond the
            // thousandth never get a menu entry.
            for (int i = 0; i < MaxDynamicThemes; ++i)
            {
                var cmdid = new CommandID(
                    GuidList.guidThemeManagerPackageCmdSet,
                    (int)CommandIDList.cmdidDynamicThemeList + i);
                var cmd = new OleMenuCommand(new EventHandler(OnApplyDynamicTheme), cmdid);
                cmd.BeforeQueryStatus += this.OnDynamicThemeListBeforeQueryStatus;
                mcs.AddCommand(cmd);
            }
        }

        /// <summary>
        /// Called broadly (before the command is shown / on any query status update really), this
        /// method determines if the command being queried still exists as part of the theme cache,
        /// and if so, sets its text and checked status.
        /// </summary>
        private void OnDynamicThemeListBeforeQueryStatus(object sender, EventArgs e)
        {
            var cmd = (OleMenuCommand)sender;
            // Offset of this command within the dynamic block: cmdidDynamicThemeList is 0x2000, so
            // command 0x2003 maps to theme index 3.
            var themeIndex = cmd.CommandID.ID - (int)CommandIDList.cmdidDynamicThemeList;
            // Commands past the current theme count are marked unsupported so the menu shows only
            // as many entries as there are themes; with an empty cache none appear.
            cmd.Supported = themeIndex < ThemeCache.Themes.Count;
            if (cmd.Supported)
            {
                // Only reached when the index is below Themes.Count, which is the range check
                // ThemeFromCommand leaves to its callers.
                var theme = this.ThemeFromCommand(cmd.CommandID.ID);
                cmd.Text = theme.Name;
                // Reference comparison against the cache's current theme decides which single
                // entry carries the check mark.
                cmd.Checked = theme == ThemeCache.CurrentTheme;
            }
        }

        /// <summary>
        /// Strictly goes from a theme index (it does not determine if the index is in range or not)
        /// to its ColorTheme instance, respecting the current sort order of the list (this requires
        /// creating a ListCollectionView wrapper of the list each time).
        /// </summary>
        private ColorTheme ThemeFromCommand(int cmdid)
        {
            int themeIndex = cmdid - (int)CommandIDList.cmdidDynamicThemeList;
            // The default view carries any sort applied to the collection, so the menu order and
            // the index used on click agree as long as both go through this view.
            var collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(ThemeCache.Themes);
            return (ColorTheme)collectionView.GetItemAt(themeIndex);
        }

        /// <summary>
        /// Gets the user settings registry root of the hive this package loads in.
        /// </summary>
        private string GetRegistryRoot()
        {
            uint fCreated;
            string sRootKey;
            var registry = this.GetService(typeof(SLocalRegistry)) as ILocalRegistry4;
            // The user-settings root is requested so the theme cache reads and writes under this
            // hive's per-user registry key.
            registry.GetLocalRegistryRootEx((uint)__VsLocalRegistryType.RegType_UserSettings, out fCreated, out sRootKey);
            return sRootKey;
        }

        /// <summary>
        /// Applies a theme based on command ID.
        /// </summary>
        /// <param name="sender">Command.</param>
        /// <param name="e">No args.</param>
        private void OnApplyDynamicTheme(object sender, EventArgs e)
        {
            var cmd = (OleMenuCommand)sender;
            var theme = this.ThemeFromCommand(cmd.CommandID.ID);
            // Setting CurrentTheme is all a click does; the checked state follows on the next
            // query-status pass.
            ThemeCache.CurrentTheme = theme;
        }

        /// <summary>
        /// Called when the user wants to create or edit a custom theme.
        /// </summary>
        /// <param name="sender">Command.</param>
        /// <param name="e">No args.</param>
        private void OnClickCustomizeColors(object sender, EventArgs e)
        {
            var dialog = new CustomizeColorDialog();
            dialog.ThemeCache = ThemeCache;
            dialog.ShowModal();
        }

        #region IVsBroadcastMessageEvents Members

        // List explained at:
        // http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.shell.interop.ivsbroadcastmessageevents.aspx

        public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
        {
            // Every other broadcast message is ignored.
            if (msg == (uint)__VSBROADCASTMESSAGE.BroadcastMsg_SystemColorChange)
            {
                // Note you _MUST_ run this unless you'll get a crash that seems random and comes and
                // goes when closing Submit dialog (but Edit, New are fine).
                SystemColorHelper.RefreshSystemColors();
                ThemeCache.SynchronizeRawColors();
            }

            // Zero (S_OK) is returned for every message, handled or not.
            return 0;
        }
        #endregion
    }
}
