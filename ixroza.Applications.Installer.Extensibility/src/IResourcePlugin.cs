/*
 * Plugin hook that returns the text for a resource key in a given culture.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    using System.Globalization;

    public interface IResourcePlugin
    {
        string GetResourceString(string resourceString, CultureInfo cultureInfo);
    }
}
