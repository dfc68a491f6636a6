// The installer's IDispatcher and DispatcherWrapper (UI-thread dispatcher with Invoke) are the ones
// the precondition plug-in (008) already holds: every file of the installer names them through
// these aliases instead of a second copy in ixroza.Applications.Installer.Utils.
global using IDispatcher = ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.IDispatcher;
global using DispatcherWrapper = ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.DispatcherWrapper;
