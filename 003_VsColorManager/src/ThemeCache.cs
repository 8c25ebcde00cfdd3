/*
 * Keeps the list of color themes, the current theme and the color sort settings. Each is loaded
 * lazily and persisted through RegistryAccess under the registry root given at construction.
 * Themes come from embedded .vscolors resources loaded into a ColorManager; custom themes come
 * from stored metadata when it is present, or else from a bundled custom file. Changing the
 * current theme publishes it: the raw color table is written or reset, metadata is written, and a
 * change is broadcast. Reading Themes, ColorManager or CurrentTheme triggers the load, and Import
 * needs that load to have happened already.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    public class ThemeCache : INotifyPropertyChanged
    {
        private string registryRoot;
        private string colorSortColumn;
        private ListSortDirection? colorSortDirection;
        private UndoAwareCollection<ColorTheme> themes;
        private ColorTheme currentTheme;
        private ColorManager manager;

        #region ctor

        public ThemeCache(string registryRoot)
        {
            this.registryRoot = registryRoot;
        }

        #endregion

        public IList<ColorTheme> Themes
        {
            get
            {
                EnsureThemesLoaded();
                return themes;
            }
        }

        /// <summary>
        /// Sorting and grouping are set up while the collection is still empty, before
        /// PopulateThemes fills it. Reset keeps this same collection so they stay in place. The
        /// descriptions ask for IsStockTheme descending, which puts true before false, then Name
        /// ascending.
        /// </summary>
        private void EnsureThemesLoaded()
        {
            if (themes == null)
            {
                themes = new UndoAwareCollection<ColorTheme>();

                SortHelper.Sort(themes,
                    new SortDescription("IsStockTheme", ListSortDirection.Descending),
                    new SortDescription("Name", ListSortDirection.Ascending));
                
                SortHelper.Group(themes, "IsStockTheme");
                
                PopulateThemes();
            }
        }

        /// <summary>
        /// Goes through Themes, so a lookup also triggers the first load. Returns null when no
        /// qualified name matches.
        /// </summary>
        private ColorTheme ThemeFromQualifiedName(string qualifiedName)
        {
            foreach (ColorTheme theme in Themes)
            {
                if (theme.QualifiedName == qualifiedName)
                    return theme;
            }

            return null;
        }

        /// <summary>
        /// Also moves the default collection view of Themes to this theme, so bindings to that
        /// view's current item follow it.
        /// </summary>
        private void SetCurrentTheme(ColorTheme value)
        {
            currentTheme = value;
            var view = CollectionViewSource.GetDefaultView(Themes);
            view.MoveCurrentTo(currentTheme);
        }

        public ColorTheme CurrentTheme
        {
            get
            {
                // The first read uses the qualified name stored in the registry. If no loaded
                // theme has that name, it falls back to the Standard2010 Default theme, and the
                // result is still null if that is missing too. This path sets the theme without
                // publishing it.
                if (currentTheme == null)
                {
                    var name = RegistryAccess.GetCurrentThemeName(registryRoot);
                    SetCurrentTheme(ThemeFromQualifiedName(name) ??
                        ThemeFromQualifiedName(ColorTheme.GetQualifiedName(ColorCategories.Standard2010, "Default")));
                }

                return currentTheme;
            }
            set
            {
                // Assigning a different theme publishes it at once, while assigning the same one
                // does nothing. That is why Apply calls PublishTheme directly in that case.
                if (currentTheme != value)
                {
                    SetCurrentTheme(value);
                    PublishTheme();
                }
            }
        }

        public string ColorSortColumn
        {
            // Resolved once and then cached: the registry value first, or the name column id when
            // the registry has none. The setter writes to the registry and raises PropertyChanged
            // only on an actual change.
            get { return colorSortColumn = colorSortColumn ?? RegistryAccess.GetColorSortColumn(registryRoot) ?? ColorViewer.NameColumnID; }
            set
            {
                if (colorSortColumn != value)
                {
                    colorSortColumn = value;
                    RegistryAccess.SetColorSortColumn(registryRoot, value);
                    NotifyPropertyChanged("ColorSortColumn");
                }
            }
        }

        public ListSortDirection ColorSortDirection
        {
            // Uses the same lookup order as ColorSortColumn, ending at Ascending. A set made
            // before any read always writes and notifies, because the nullable field is still
            // empty then.
            get { return (colorSortDirection = colorSortDirection ?? RegistryAccess.GetColorSortDirection(registryRoot) ?? ListSortDirection.Ascending).Value; }
            set
            {
                if (!colorSortDirection.HasValue || colorSortDirection.Value != value)
                {
                    colorSortDirection = value;
                    RegistryAccess.SetColorSortDirection(registryRoot, value);
                    NotifyPropertyChanged("ColorSortDirection");
                }
            }
        }

        public ColorManager ColorManager
        {
            get
            {
                EnsureThemesLoaded();
                return manager;
            }
        }
        // Called at initialization; ensures the current theme (as the color system knows it) is the same as the current theme
        // (as we know it)
        public void SynchronizeRawColors()
        {
            bool change = false;
            byte[] rawColorTableOnDisk = RegistryAccess.GetRawColorTable(registryRoot);
            if (CurrentTheme.IsDefault(ColorCategories.Standard2010))
            {
                // The color system is using the default theme. Notify it if it wasn't
                if (rawColorTableOnDisk != null)
                {
                    RegistryAccess.ResetColorTable(registryRoot);
                    change = true;
                }
            }
            else
            {
                // The color system is using a custom theme; ensure the color system is in synch with our theme data
                byte[] ourRawColorTable = CurrentTheme.GetRawColorTable();

                // For a custom theme, a missing table on disk always counts as a change, so the
                // table gets written.
                if (rawColorTableOnDisk == null)
                    change = true;
                else
                {
                    // Tables of different lengths differ outright. Otherwise bytes are compared up
                    // to the first mismatch, so two tables differing only at index 2 stop the loop
                    // right after that index.
                    change = ourRawColorTable.Length != rawColorTableOnDisk.Length;
                    if (!change)
                    {
                        for (int i = 0; i < ourRawColorTable.Length && !change; i++)
                            change = ourRawColorTable[i] != rawColorTableOnDisk[i];
                    }
                }

                if (change)
                    RegistryAccess.WriteColorTable(registryRoot, CurrentTheme.QualifiedName, ourRawColorTable);
            }

            if (change)
            {
                // The color system has been changed through the registry only, without it being notified; we need to
                // send a color system change notification
                RegistryAccess.SendColorChange();
            }
        }

        /// <summary>
        /// Works on the currentTheme field, which must already be set. A Standard2010 default theme
        /// resets the registry table instead of writing a copy. Metadata is written in both cases
        /// before the broadcast.
        /// </summary>
        private void PublishTheme()
        {
            // This function must be tolerant of being called more than once, in case something throws halfway
            if (currentTheme.IsDefault(ColorCategories.Standard2010))
                RegistryAccess.ResetColorTable(registryRoot);
            else
                RegistryAccess.WriteColorTable(registryRoot, currentTheme.QualifiedName, currentTheme.GetRawColorTable());
            
            RegistryAccess.WriteColorMetadata(registryRoot, currentTheme.Manager, currentTheme);

            // This should also be tolerant of being called more than once
            RegistryAccess.BroadcastColorChange();
        }

        /// <summary>
        /// When newCurrentTheme is already current it is published again, so calling Apply twice
        /// with the same theme writes and broadcasts both times. Otherwise the CurrentTheme setter
        /// switches themes and publishes. The check uses the field, so if the current theme has
        /// never been read, any non-null theme counts as different.
        /// </summary>
        public void Apply(ColorTheme newCurrentTheme)
        {
            if (currentTheme == newCurrentTheme)
            {
                PublishTheme();
            }
            else
            {
                CurrentTheme = newCurrentTheme;
            }
        }

        public void Reset()
        {
            // Clearing keeps the existing collection, and with it the sort and grouping set on its
            // view. With nothing loaded yet, the first load sets them up and fills the list.
            if (themes == null)
            {
                EnsureThemesLoaded();
                return;
            }

            themes.Clear();

            // Clearing the field lets the next CurrentTheme read pick the theme from the registry
            // again, now among the reloaded themes.
            currentTheme = null;
            manager = null;
            PopulateThemes();
        }

        /// <summary>
        /// Needs the themes to be loaded already, since manager and themes are set only by loading.
        /// The list is rebuilt from every theme the manager holds after the import, not just the
        /// new ones. currentTheme keeps its old reference.
        /// </summary>
        public void Import(XmlDocument document)
        {
            manager.ImportThemes(document);
            themes.Clear();
            foreach (ColorTheme theme in manager.ColorThemes)
                themes.Add(theme);
        }

        /// <summary>
        /// Always starts a fresh ColorManager and loads the stock file first. When
        /// RegistryAccess.ReadColorMetadata returns false, CustomColors.vscolors is imported as
        /// well. The manager's themes are then appended to themes, which both callers have just
        /// created or cleared.
        /// </summary>
        private void PopulateThemes()
        {
            manager = new ColorManager();

            XmlDocument document = new XmlDocument();
            using (Stream resourceStream = OpenResourceStream("Resources/Colors.vscolors"))
            {
                document.Load(resourceStream);
            }

            manager.Load(document);
            if (!RegistryAccess.ReadColorMetadata(registryRoot, manager))
            {
                document = new XmlDocument();
                using (Stream resourceStream = OpenResourceStream("Resources/CustomColors.vscolors"))
                {
                    document.Load(resourceStream);
                }

                manager.ImportThemes(document);
            }

            foreach (ColorTheme theme in manager.ColorThemes)
                themes.Add(theme);
        }

        /// <summary>
        /// Builds a relative URI of the form /AssemblyName;component/path for a resource compiled
        /// into this assembly. The caller owns the returned stream and must dispose it.
        /// </summary>
        internal static Stream OpenResourceStream(string resourceName)
        {
            var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            Uri uri = new Uri("/" + assemblyName + ";component/" + resourceName, UriKind.Relative);
            return Application.GetResourceStream(uri).Stream;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion INotifyPropertyChanged Members
    }
}
