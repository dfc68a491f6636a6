/*
 * Provides the "Dark" theme to MEF composition, exported both as its own type and as ITheme.
 * Initialize fills a map from every schema name in ThemeManager.ThemeSchemas to a relative
 * resource URI for that schema's colour dictionary. ThemeResourceUri points to Themes/Dark.xaml in
 * the executing assembly. ThemeSchemas stays empty until Initialize runs, and Initialize can
 * succeed only once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace siemens.zallabex.ui.wpf
{
    [Export]
    [Export(typeof(ITheme))]
    public class DarkTheme : ITheme
    {
        #region Private Fields

        /// <summary>
        /// Filled only by Initialize and exposed as-is through ThemeSchemas.
        /// </summary>
        private readonly IDictionary<string, Uri> themeColors = new Dictionary<string, Uri>();

        #endregion

        #region Public Methods and Operators

        public void Initialize() {
            foreach (var item in ThemeManager.ThemeSchemas) {
                // Dictionary.Add throws on a key already present, so a second Initialize call or a
                // repeated schema name fails.
                this.themeColors.Add(item, this.GetThemeColorsResourceUri(this.ThemeName, item));
            }
        }

        #endregion

        #region Public Properties

        public string ThemeName => "Dark";

        public Uri ThemeResourceUri => this.GetThemeAssemblyResourceUri(this.ThemeName);

        public IDictionary<string, Uri> ThemeSchemas => this.themeColors;

        #endregion

        #region Methods

        [ExcludeFromCodeCoverage]
        private Uri GetThemeAssemblyResourceUri(string themeName) {
            if (string.IsNullOrEmpty(themeName))
                return null;

            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            // For an assembly whose simple name is A, this gives "/A;component/Themes/Dark.xaml".
            var assemblyResourcePath = $"/{assemblyName.Name};component/Themes/{themeName}.xaml";

            return new Uri(assemblyResourcePath, UriKind.Relative);
        }

        [ExcludeFromCodeCoverage]
        private Uri GetThemeColorsResourceUri(string themeName, string colorName) {
            if (string.IsNullOrEmpty(themeName))
                return null;

            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            // The path depends only on the schema name. The theme name is checked only for being
            // empty.
            var assemblyResourcePath = $"/{assemblyName.Name};component/Themes/Colors/{colorName}.xaml";

            return new Uri(assemblyResourcePath, UriKind.Relative);
        }

        #endregion
    }
}
