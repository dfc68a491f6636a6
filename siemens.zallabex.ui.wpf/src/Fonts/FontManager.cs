using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf.Fonts
{
    /// <summary>
    /// Puts the library's regular font family into the application resources under
    /// "SiemensSanRegular", read from the font folder named in the Font settings.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FontManager
    {
        public static void InitialiseFont()
        {
            if (Application.Current == null) return;
            // The first family found in the folder is used; a folder without fonts adds nothing.
            FontFamily family = System.Windows.Media.Fonts.GetFontFamilies(new Uri(Font.Default.FontFamilyBasePath)).FirstOrDefault();
            if (family != null)
                Application.Current.Resources["SiemensSanRegular"] = family;
        }
    }
}
