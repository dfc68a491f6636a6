/*
 * Checks that the resource plug-in returns a non-blank de-DE text for each public static string
 * property of EntryLevelResources. It also checks the text of one known key, and that an unknown
 * key gives null.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using ixroza.Applications.EntryLevel.Installer.ExternalResources;
using Xunit;

namespace Apps.Tests.Plugins
{
    public class ExternalResourcesTests
    {
        [Fact]
        public void GetResourceString_GivesATextForEveryKeyInTheCulture()
        {
            var plugin = new ExternalResources();
            var culture = new CultureInfo("de-DE");
            var keys = typeof(EntryLevelResources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).Select(p => p.Name).ToList();

            // The key count is fixed at 27, so adding or removing a resource property fails this
            // test until the number is updated.
            Assert.Equal(27, keys.Count);
            Assert.All(keys, key => Assert.False(string.IsNullOrWhiteSpace(plugin.GetResourceString(key, culture)), key));
            Assert.Equal("Continue the reinstallation", plugin.GetResourceString("SkipUpgradePage_TextBlock_ReinstallationTitle", culture));
            Assert.Null(plugin.GetResourceString("NoSuchKey", culture));
        }
    }
}
