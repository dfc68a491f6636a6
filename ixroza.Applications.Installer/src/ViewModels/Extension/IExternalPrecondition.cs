namespace ixroza.Applications.Installer.ViewModels.Extension
{
    using Extensibility;

    /// <summary>
    /// Loads precondition checks named in PreconditionExtension.config.
    /// </summary>
    interface IExternalPrecondition
    {
        /// <summary>
        /// Load the external precondition
        /// </summary>
        /// <returns>True if load is a success</returns>
        bool LoadExternalPrecondition();

        /// <summary>
        /// Initializa the precondition service
        /// <param name="preconditionService">pass the precondition service</param>
        /// </summary>
        void Init(IPreconditionService preconditionService);
    }
}
