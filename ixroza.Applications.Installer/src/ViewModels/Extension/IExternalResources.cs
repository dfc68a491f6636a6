namespace ixroza.Applications.Installer.ViewModels.Extension
{
    /// <summary>
    /// Loads text from the resource file named in ResourceExtension.config;
    /// LoadExternalResourceFile must succeed before values are read.
    /// </summary>
    interface IExternalResources
    {
        /// <summary>
        /// It will do the Loading of the resource file
        /// </summary>
        /// <returns>True if load is a success</returns>
        bool LoadExternalResourceFile();

        /// <summary>
        /// Returns property from the External Resources
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns>String resource</returns>
        string GetResourceValue(string resourceId);
    }
}
