using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Element
{
    /// <summary>
    /// Base element keyed by a required "name" attribute; reading a file where the attribute is
    /// absent raises a configuration error.
    /// </summary>
    internal class ConfigurableElement : ConfigurationElement
    {
        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        /// <value>The name of the element.</value>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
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
    }
}
