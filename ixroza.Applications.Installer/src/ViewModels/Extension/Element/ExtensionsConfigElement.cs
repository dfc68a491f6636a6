using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Element
{
    /// <summary>
    /// One "extension" entry. Name is the key but not marked required, so an entry without it gets
    /// a null key.
    /// </summary>
    internal class ExtensionsConfigElement : ConfigurationElement
    {
        /// <summary>
        /// Gets or sets the name of the extension.
        /// </summary>
        /// <value>The name of the extension.</value>
        [ConfigurationProperty("name", IsKey = true)]
        public string Name
        {
            get
            {
                return (string)this["name"];
            }
            set
            {
                this["name"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the extension.
        /// </summary>
        /// <value>The type of the extension.</value>
        [ConfigurationProperty("type")]
        public string Type
        {
            // Type is read as plain text; nothing here checks that it resolves to a loadable type.
            get
            {
                return (string)this["type"];
            }
            set
            {
                this["type"] = value;
            }
        }
    }
}
