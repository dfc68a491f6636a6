using System.Windows;

// The default styles of the controls that override DefaultStyleKey are in Themes/Generic.xaml of
// this assembly; there are no per-system-theme dictionaries. Compiled where WPF runs (Windows):
// Mono cannot resolve this WPF attribute and aborts when a friend assembly (InternalsVisibleTo,
// the tests) reaches the library's internals.
#if WPF_THEMEINFO
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
#endif
