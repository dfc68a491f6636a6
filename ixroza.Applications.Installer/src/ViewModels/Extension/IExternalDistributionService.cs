namespace ixroza.Applications.Installer.ViewModels.Extension
{
    /// <summary>
    /// Loads the distribution service named in DistributionService.config.
    /// </summary>
    interface IExternalDistributionService
    {
        /// <summary>
        /// Load the distribution service config file
        /// </summary>
        /// <returns>True if load is success</returns>
        bool LoadExternalDistributionService();

        /// <summary>
        /// Initializing the service with the given product number
        /// </summary>
        /// <param name="productNumber">product number string</param>
        void Init(string productNumber);
    }
}
