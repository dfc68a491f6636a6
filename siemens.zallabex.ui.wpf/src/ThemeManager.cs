using Microsoft.Win32;
using siemens.zallabex.ui.wpf.Fonts;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Theme Manager to host Different variants of theme and color set.
    /// </summary>
    public static class ThemeManager
    {
        #region Constant Fields

        public const string DefaultTheme = "Generic";

        public const string DefaultColor = "Default";
        #endregion

        #region Constructors

        /// <summary>
        /// Singleton constructor to initialize theme modules.
        /// </summary>
        static ThemeManager()
        {
            // Running discovery here means the first touch of any ThemeManager member loads the
            // theme assemblies. CurrentTheme starts as "Dark" even though no theme is applied yet,
            // and ActiveThemeModule stays null until an ApplyTheme call succeeds.
            InitializeThemeModules();
            CurrentTheme = "Dark";
        }
        #endregion

        #region Attributes

        /// <summary>
        /// The default is an empty string, so the change handler ignores an unset value. Setting
        /// the same name again does not call the handler.
        /// </summary>
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached(
                "Theme",
                typeof(String),
                typeof(ThemeManager),
                new FrameworkPropertyMetadata(
              string.Empty,
              OnThemeChanged));

        /// <summary>
        /// MEF Container.
        /// </summary>
        private static AggregateCatalog themeCatalog = null;
        private static CompositionContainer container = null;
        private static IEnumerable<ITheme> themeModules = null;
        private static ITheme activeThemeModule = null;

        private static IList<String> themeSchemas = new List<String>();
        public static string CurrentTheme { get; private set; }

        #endregion

        #region Initializers

        /// <summary>
        /// Discovers and initializes the theme modules of this assembly and of the
        /// theme assemblies found in the current directory.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        static private void InitializeThemeModules()
        {
            if (themeCatalog != null)
                throw new ApplicationException("Themes already initialized.");

            // Registering DefaultColor first means ThemeSchemas always holds it as its first
            // entry.
            AddThemeColorSet(DefaultColor);

            // Initialize Theme Modules
            themeCatalog = new AggregateCatalog();
            themeCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ITheme).Assembly));
            // Only assemblies in Environment.CurrentDirectory at first access are scanned, which
            // is not necessarily the executable's folder. Theme assemblies elsewhere are never
            // found.
            DirectoryCatalog dirCatalog = new DirectoryCatalog(Environment.CurrentDirectory, "siemens.zallabex.ui.wpf.themes.*");
            themeCatalog.Catalogs.Add(dirCatalog);

            // create container
            container = new CompositionContainer(themeCatalog, CompositionOptions.DisableSilentRejection);

            // Setting Container
            var cb = new CompositionBatch();
            // The container exports itself, so discovered theme parts can import the
            // CompositionContainer.
            cb.AddExportedValue(container);
            container.Compose(cb);

            // This will import the discovered theme types
            themeModules = container.GetExportedValues<ITheme>();

            // Each discovered module is initialised once here, before any theme can be applied.
            foreach (var themeModule in themeModules)
            {
                themeModule.Initialize();
            }
            // This lowers WPF binding trace output to Critical for the whole process, not just for
            // themed elements.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;
            FontManager.InitialiseFont();
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Event when Theme Changed
        /// </summary>
        public static event EventHandler ThemeChanged;

        #endregion

        #region Properties

        /// <summary>
        /// All available themes.
        /// </summary>
        public static IEnumerable<ITheme> ThemeModules
        {
            get { return themeModules; }
        }

        /// <summary>
        /// This returns the underlying list itself, so items added through it skip the checks in
        /// AddThemeColorSet.
        /// </summary>
        public static IList<string> ThemeSchemas
        {
            get
            {
                return themeSchemas;
            }
        }

        /// <summary>
        /// Get the current theme handle to theme resources.
        /// </summary>
        public static ITheme ActiveThemeModule
        {
            get
            {
                return activeThemeModule;
            }
        }

        #endregion

        #region Methods

        public static void AddThemeColorSet(string themeColorName)
        {
            // A null or empty name throws. A name already present is ignored, compared
            // case-sensitively.
            if (String.IsNullOrEmpty(themeColorName))
                throw new ArgumentException("Theme Color set name cannot be null or empty.");

            if (!themeSchemas.Contains(themeColorName))
                themeSchemas.Add(themeColorName);
        }

        /// <summary>
        /// Get resource dictionary for specified theme.
        /// </summary>
        /// <param name="themeName"></param>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        static private ResourceDictionary GetThemeResourceDictionary(string themeName)
        {
            var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            // For theme "Generic" in assembly "A", this builds "/A;component/Themes/Generic.xaml".
            // The resource is always taken from this library, whatever the caller.
            string resourceLocation = string.Format("/{0};component/Themes/{1}.xaml",
                assemblyName, themeName);
            Uri stagingResourceUri =
            new Uri(resourceLocation, UriKind.Relative);

            return Application.LoadComponent(stagingResourceUri) as ResourceDictionary;
        }

        /// <summary>
        /// Get resource dictionary from specified ITheme
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        static private ResourceDictionary GetThemeResourceDictionary(ITheme module)
        {
            if (module == null)
                throw new ApplicationException("ITheme cannot be null.");

            if (module.ThemeResourceUri == null)
                throw new ApplicationException("ThemeResourceUri cannot be null.");

            return Application.LoadComponent(module.ThemeResourceUri) as ResourceDictionary;
        }

        /// <summary>
        /// Extension method that has all the logic of loading the specified theme. This is applicable to
        /// Application to set application wide theme.
        /// </summary>
        /// <param name="app"></param>
        [ExcludeFromCodeCoverage]
        public static void ApplyTheme(this Application app)
        {
            ApplyTheme(app, ThemeManager.DefaultTheme);
        }

        /// <summary>
        /// Extension method that has all the logic of loading the specified theme. This is applicable to
        /// Application to set application wide theme.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="themeName">Theme name.</param>
        [ExcludeFromCodeCoverage]
        public static void ApplyTheme(this Application app, string themeName)
        {
            if (themeModules == null)
                throw new ApplicationException("Theme Modules not initialized.");

            // Names match exactly and the first module wins. An unknown name does nothing and
            // raises nothing.
            ITheme module = themeModules.FirstOrDefault<ITheme>(theme => theme.ThemeName == themeName);

            if (module != null)
                ApplyTheme(app, module);

        }

        /// <summary>
        /// Extension method that has all the logic of loading the specified theme. This is applicable to
        /// Application to set application wide theme.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="module"></param>
        [ExcludeFromCodeCoverage]
        public static void ApplyTheme(this Application app, ITheme module)
        {
            if (module == null)
                throw new ApplicationException("ApplyTheme ITheme cannot be null.");

            ResourceDictionary resourceDictionary = GetThemeResourceDictionary(module);

            // If the resource is not a ResourceDictionary, the previous theme stays in place.
            if (resourceDictionary != null)
            {
                // Clear removes every merged dictionary, including ones the application added
                // itself, not just the earlier theme.
                app.Resources.MergedDictionaries.Clear();
                app.Resources.MergedDictionaries.Add(resourceDictionary);
                activeThemeModule = module;
            }

        }

        /// <summary>
        /// Extension method that has all the logic of loading the specified theme.
        /// </summary>
        /// <param name="control"></param>
        public static void ApplyTheme(this Control control)
        {
            ApplyTheme(control, ThemeManager.DefaultTheme);
        }

        /// <summary>
        /// Extension method that has all the logic of loading the specified theme.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="themeName">Theme name.</param>
        public static void ApplyTheme(this Control control, string themeName)
        {

            if (themeModules == null)
                throw new ApplicationException("Theme Modules not initialized.");

            ITheme module = themeModules.FirstOrDefault<ITheme>(theme => theme.ThemeName == themeName);

            if (module != null)
                ApplyTheme(control, module);

        }

        /// <summary>
        /// Extension method that has all the logic of loading the specified theme.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="module"></param>
        public static void ApplyTheme(this Control control, ITheme module)
        {

            // Verify whether ITheme instance is valid or not.
            // Control can never be null.
            if (module == null)
                throw new ApplicationException("ITheme cannot be null.");

            ResourceDictionary resourceDictionary = GetThemeResourceDictionary(module);

            if (resourceDictionary != null)
            {
                // This replaces all merged dictionaries on this control only. ActiveThemeModule
                // below is still set globally.
                control.Resources.MergedDictionaries.Clear();
                control.Resources.MergedDictionaries.Add(resourceDictionary);
                activeThemeModule = module;
            }
        }

        /// <summary>
        /// Theme Property the attached dependency property.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static string GetTheme(DependencyObject d)
        {
            return (string)d.GetValue(ThemeProperty);
        }

        public static void SetTheme(DependencyObject d, string value)
        {
            d.SetValue(ThemeProperty, value);
        }

        /// <summary>
        /// Event hander that gets triggered when Theme property value changes on DependencyObject
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void OnThemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            String themeName = e.NewValue as string;

            if (string.IsNullOrEmpty(themeName))
                return;

            // CurrentTheme changes for any element, but the theme is applied and ThemeChanged
            // raised only for a ContentControl.
            CurrentTheme = themeName;

            // if ContentControl call extension method
            ContentControl control = d as ContentControl;
            if (control != null)
            {
                control.ApplyTheme(themeName);
                // ThemeChanged is raised even when the name matched no module and nothing was
                // applied. Handlers receive null for both sender and args.
                OnThemeChanged(null);
            }

        }

        public static void OnThemeChanged(EventArgs e)
        {
            // The sender is always null because the manager is static.
            ThemeChanged?.Invoke(null, e);

        }
        #endregion
    }
}
