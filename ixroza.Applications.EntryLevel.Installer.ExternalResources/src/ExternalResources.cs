/*
 * Looks up localized installer strings by key in the EntryLevelResources resource manager for the
 * plugin interface.
 */
using System.Globalization;
using ixroza.Applications.Installer.Extensibility;

namespace ixroza.Applications.EntryLevel.Installer.ExternalResources
{
    public class ExternalResources : IResourcePlugin
    {
        public string GetResourceString(string resourceString, CultureInfo cultureInfo)
        {
            // A null culture uses the current UI culture, and a key with no value returns null.
            return EntryLevelResources.ResourceManager.GetString(resourceString, cultureInfo);
        }
    }
}
