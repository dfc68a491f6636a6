/*
 * Builds names and paths for an extension's external resource file and its assembly.
 */
namespace ixroza.Applications.Installer.ViewModels.Extension
{
    interface IExtensionConfig
    {
        string GetExternalResourceFileName(string executionLocation, string extensionFilename);
        string GetExternalResourceAssemblyPathName(string filename);
    }
}
