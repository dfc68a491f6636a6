using System.Windows;

// The default styles of the controls that override DefaultStyleKey are in Themes/Generic.xaml of
// this assembly; there are no per-system-theme dictionaries. Mono, which runs the tests here, has
// no WPF: with this attribute present it aborts the run when a test calls an internal member of
// this assembly, and skips the whole test assembly when a test attribute holds one of its types.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
