namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// State of one package of the bundle as detection and the user's choice leave it; public so
    /// the package list of the modify page can bind to it.
    /// </summary>
    public sealed class WixPackageInformation
    {
        public string PackageId { get; set; }

        public string PackageName { get; set; }

        public bool IsOptional { get; set; }

        public bool IsPackagePermanent { get; set; }

        private bool myCurrentState;

        /// <summary>
        /// True when the package is installed now. Detection sets it; an optional package found
        /// installed starts chosen, so the user's choice begins at what is installed.
        /// </summary>
        public bool CurrentState
        {
            get => myCurrentState;
            set
            {
                myCurrentState = value;
                if (IsOptional && value)
                {
                    DesiredState = true;
                }
            }
        }

        /// <summary>
        /// True when the package is to be installed once the plan is applied.
        /// </summary>
        public bool DesiredState { get; set; }

        /// <summary>
        /// True when the user's choice changes the package, that is installs or removes it.
        /// </summary>
        public bool PackageStateByModification => CurrentState != DesiredState;

        public bool MajorUpgradeDetected { get; set; }

        public bool MinorUpdateDetected { get; set; }

        public bool DowngradeDetected { get; set; }

        public ulong DownloadSize { get; set; }
    }
}
