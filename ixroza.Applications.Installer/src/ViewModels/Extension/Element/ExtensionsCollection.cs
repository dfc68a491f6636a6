/*
 * Binds the repeated extension elements of a configuration section to ExtensionsConfigElement
 * objects, each keyed by its name attribute.
 */
using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Element
{
    internal class ExtensionsCollection : AbstractExtensionsCollection<ExtensionsConfigElement>
    {
        /// <inheritdoc/>
        protected override string ElementName
        {
            get { return "extension"; }
        }

        /// <inheritdoc/>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ExtensionsConfigElement)element).Name;
        }
    }
}
