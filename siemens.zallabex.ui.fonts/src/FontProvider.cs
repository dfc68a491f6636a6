/*
 * Exposes one static read-only flag for font handling.
 */
namespace siemens.zallabex.ui.fonts
{
    public class FontProvider
    {
        /// <summary>
        /// With no initializer or static constructor, this stays false.
        /// </summary>
        public static readonly bool IsGlobalFontLibrary;
    }
}
