/*
 * Provides the "Light" theme to MEF composition, exported both as its own type and as ITheme.
 * Initialize maps each schema name from ThemeManager.ThemeSchemas to a relative resource URI under
 * Themes/Colors. ThemeResourceUri resolves to Themes/Light.xaml in the executing assembly. Until
 * Initialize is called, ThemeSchemas is empty. Calling Initialize twice throws.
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
    public class LightTheme : ITheme
    {
        #region Private Fields

        /// <summary>
        /// Starts empty and is populated by Initialize. ThemeSchemas returns this same instance.
        /// </summary>
        private readonly IDictionary<string, Uri> themeColors = new Dictionary<string, Uri>();

        #endregion

        #region Public Methods and Operators

        public void Initialize() {
            foreach (var item in ThemeManager.ThemeSchemas) {
                // Add rejects duplicate keys, so any schema name listed twice, or a repeated
                // Initialize call, throws ArgumentException.
                this.themeColors.Add(item, this.GetThemeColorsResourceUri(this.ThemeName, item));
            }
        }

        #endregion

        #region Public Properties

        public string ThemeName => "Light";

        public Uri ThemeResourceUri => this.GetThemeAssemblyResourceUri(this.ThemeName);

        public IDictionary<string, Uri> ThemeSchemas => this.themeColors;

        #endregion

        #region Methods

        [ExcludeFromCodeCoverage]
        private Uri GetThemeAssemblyResourceUri(string themeName) {
            if (string.IsNullOrEmpty(themeName))
                return null;

            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            // With an assembly simple name A, the result is "/A;component/Themes/Light.xaml".
            var assemblyResourcePath = $"/{assemblyName.Name};component/Themes/{themeName}.xaml";

            return new Uri(assemblyResourcePath, UriKind.Relative);
        }

        [ExcludeFromCodeCoverage]
        private Uri GetThemeColorsResourceUri(string themeName, string colorName) {
            if (string.IsNullOrEmpty(themeName))
                return null;

            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            // Only colorName shapes this path. themeName merely decides whether null is returned.
            var assemblyResourcePath = $"/{assemblyName.Name};component/Themes/Colors/{colorName}.xaml";

            return new Uri(assemblyResourcePath, UriKind.Relative);
        }

        #endregion
    }
}
