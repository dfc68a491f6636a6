/*
 * Reads the UI libraries' compiled WPF resources to check that the theme URIs, the named template
 * parts and the font folders exist. ResourceNames lists the resource keys, Baml decodes one entry
 * as text for substring search, and PartName turns a pack URI into the matching key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using siemens.zallabex.ui.fonts;
using siemens.zallabex.ui.wpf;
using siemens.zallabex.ui.wpf.Fonts;
using Xunit;

namespace Apps.Tests.Wpf
{
    public class ThemeResourceTests
    {
        // Names in the assembly's WPF resources, e.g. "themes/light.baml".
        private static List<string> ResourceNames(Assembly assembly)
        {
            // WPF stores compiled XAML in a manifest resource named "<assembly name>.g.resources",
            // keyed by lowercase relative paths.
            string name = assembly.GetName().Name + ".g.resources";
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(name)))
                return reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
        }

        // A compiled XAML part as text: the names and values it holds stand in it as plain text.
        internal static string Baml(Assembly assembly, string part)
        {
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources")))
            {
                // GetResourceData throws if the part is missing. ASCII decoding turns every byte
                // above 127 into '?', which leaves plain-text names searchable.
                reader.GetResourceData(part, out _, out byte[] data);
                return Encoding.ASCII.GetString(data);
            }
        }

        // "/asm;component/Themes/Light.xaml" -> "themes/light.baml"
        private static string PartName(string uri)
        {
            // The part after ";component/" is taken, then lowercased, and every ".xaml" is
            // replaced with ".baml".
            string part = uri.Substring(uri.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            return part.ToLowerInvariant().Replace(".xaml", ".baml");
        }

        [Fact]
        public void ThemeUrisNameDictionariesOfTheLibrary()
        {
            List<string> names = ResourceNames(typeof(LightTheme).Assembly);

            // Both theme URIs must name a compiled dictionary that is present in the library.
            Assert.Contains(PartName(new LightTheme().ThemeResourceUri.OriginalString), names);
            Assert.Contains(PartName(new DarkTheme().ThemeResourceUri.OriginalString), names);
            Assert.Contains("themes/generic.baml", names);
            Assert.Contains("extensions/geometries.baml", names);
        }

        [Fact]
        public void GenericDictionaryHoldsThePartsTheControlsFindByName()
        {
            // The names as the controls' code looks them up (Template.FindName, GetTemplateChild);
            // the compiled dictionary stores each x:Name as its text.
            var parts = new Dictionary<string, string[]>
            {
                ["UXSearchBox"] = new[] { "ClearButton", "WatermarkLabel", "PART_ItemList", "PART_EditableTextBox", "SearchButton" },
                ["UXSlider"] = new[] { "MainGrid", "TrackGrid", "PART_Track", "Thumb", "InfoPopup", "PopUpTextBlock", "TextBoxValue" },
                ["UXHorizontalSlider"] = new[] { "RepeatButtonLeft", "RepeatButtonRight", "innerHorizontalSlider" },
                ["UXProgressBar"] = new[] { "RectGeometry", "keyFrameAnimation" },
            };
            // A plain substring search: it shows each name occurs in the dictionary, not which
            // template holds it.
            string baml = Baml(typeof(LightTheme).Assembly, "themes/generic.baml");

            foreach (var control in parts)
                foreach (string name in control.Value)
                    Assert.True(baml.Contains(name), control.Key + ": no " + name + " in themes/generic.baml");
        }

        [Fact]
        public void FontFoldersHoldAFont()
        {
            // Keys come from FontProvider's assembly, while the settings below come from
            // FontManager's assembly.
            List<string> names = ResourceNames(typeof(FontProvider).Assembly);
            // The library's font settings (Fonts/Font.Designer.cs) are internal to it: read by reflection.
            object font = typeof(FontManager).Assembly.GetType("siemens.zallabex.ui.wpf.Fonts.Font").GetProperty("Default").GetValue(null);

            foreach (string setting in new[] { "FontFamilyBasePath", "BoldFontFamilyBasePath" })
            {
                // Each setting holds a pack URI; PartName turns it into a key prefix.
                string prefix = PartName((string)font.GetType().GetProperty(setting).GetValue(font));
                // Needs a .ttf directly in that folder: with prefix "fonts/x/", the key
                // "fonts/x/a.ttf" matches, but "fonts/x/sub/a.ttf" does not, because it has a '/'
                // after the prefix.
                Assert.Contains(names, n => n.StartsWith(prefix) && n.IndexOf('/', prefix.Length) < 0 && n.EndsWith(".ttf"));
            }
        }
    }
}
