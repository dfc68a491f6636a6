/*
 * A configuration section whose unnamed default collection holds the extension entries directly as
 * child elements of the section, with no wrapper element; ExtensionsCollection parses them.
 */
using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Element
{
    internal class ExtensionsSection : ConfigurationSection
    {
        /// <summary>
        /// Gets or sets the extensions collection.
        /// </summary>
        /// <value>The extensions collection.</value>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(ExtensionsConfigElement), AddItemName = "extension")]
        public ExtensionsCollection Extensions
        {
            get { return (ExtensionsCollection)this[""]; }
            set { this[""] = value; }
        }
    }
}
