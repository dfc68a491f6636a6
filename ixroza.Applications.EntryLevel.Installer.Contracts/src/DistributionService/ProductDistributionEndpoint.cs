namespace ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService
{
    /// <summary>
    /// Backend connection information
    /// </summary>
    public class ProductDistributionEndpoint : ixroza.Applications.Installer.Extensibility.IProductDistributionEndpoint
    {
        /// <summary>
        /// Gets or sets the repository name
        /// </summary>
        public string RepositoryName { get; set; }

        /// <summary>
        /// Gets or sets the repository description
        /// </summary>
        public string RepositoryDescription { get; set; }

        /// <summary>
        /// Gets or sets REST API root
        /// </summary>
        public string RestApiRoot { get; set; }

        /// <summary>
        /// Gets or sets function key
        /// </summary>
        public string FunctionKey { get; set; }

        /// <summary>
        /// Gets or sets system material number
        /// </summary>
        public string SystemMaterialNumber { get; set; }

        /// <summary>
        /// Gets or sets the product name
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets WebInstallerUrl
        /// </summary>
        public string WebInstallerUrl { get; set; }

        /// <summary>
        /// Gets or sets SoftwareVersionDescription
        /// </summary>
        public string SoftwareVersionDescription { get; set; }

        /// <summary>
        /// Gets or sets SoftwareVersion
        /// </summary>
        public string SoftwareVersion { get; set; }
    }
}
