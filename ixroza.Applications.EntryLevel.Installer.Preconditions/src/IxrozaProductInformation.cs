namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using Microsoft.Win32;

    /// <summary>
    /// Implements the interface for checking the ixroza.via software information
    /// </summary>
    internal sealed class IxrozaProductInformation : IIxrozaProductInformation
    {
        /// <summary>
        /// Stores the ixroza via client name
        /// </summary>
        private const string myIxrozaViaClientName = "ixroza.via - ixroza.via Client";

        /// <summary>
        /// Stores the product name
        /// </summary>
        private const string myProductName = "ixroza";

        /// <summary>
        /// Stores the registry helper object
        /// </summary>
        private ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.IRegistryHelper myRegistryHelper;

        /// <summary>
        /// Stores the process wrapper object
        /// </summary>
        private ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.IProcessWrapper myProcessWrapper;

        /// <summary>
        /// Gets or sets the log object
        /// </summary>
        internal ILog Log { get; set; }

        /// <summary>
        /// Gets or sets the registry helper object
        /// </summary>
        internal ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.IRegistryHelper RegistryHelper
        {
            get
            {
                return this.myRegistryHelper ?? (this.myRegistryHelper = new ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.RegistryHelper());
            }

            set
            {
                this.myRegistryHelper = value;
            }
        }

        /// <summary>
        /// Gets or sets the process wrapper object
        /// </summary>
        internal ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.IProcessWrapper ProcessWrapper
        {
            get
            {
                return this.myProcessWrapper ?? (this.myProcessWrapper = new ixroza.Applications.EntryLevel.Installer.Preconditions.Helper.ProcessWrapper());
            }

            set
            {
                this.myProcessWrapper = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IxrozaProductInformation"/> class.
        /// </summary>
        /// <param name="log">the log object</param>
        public IxrozaProductInformation(ILog log)
        {
            this.Log = log;
        }

        /// <summary>
        /// Checks whether the ixroza processes are already running
        /// </summary>
        /// <returns>a flag denoting whether the ixroza processes are running already</returns>
        public bool AreIxrozaProcessesRunning()
        {
            foreach (Process process in this.ProcessWrapper.GetProcesses())
            {
                // A process counts when its name contains "ixroza" case-sensitively, excluding
                // any process with the same name as the current one, so the installer never
                // matches itself.
                if (this.ProcessWrapper.GetCurrentProcess().ProcessName != process.ProcessName && process.ProcessName.Contains(myProductName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Closes all the running ixroza processes
        /// </summary>
        public void CloseRunningIxrozaProcesses()
        {
            foreach (Process process in this.ProcessWrapper.GetProcesses())
            {
                if (this.ProcessWrapper.GetCurrentProcess().ProcessName != process.ProcessName && process.ProcessName.Contains(myProductName))
                {
                    try
                    {
                        // Kill only requests termination and does not wait for the process to
                        // exit.
                        process.Kill();
                    }
                    catch (Win32Exception ex)
                    {
                        this.Log.Info(string.Format("CloseRunningIxrozaProcesses::Exception thrown -- {0}", ex));
                    }
                    catch (NotSupportedException ex)
                    {
                        this.Log.Info(string.Format("CloseRunningIxrozaProcesses::Exception thrown -- {0}", ex));
                    }
                    catch (InvalidOperationException ex)
                    {
                        this.Log.Info(string.Format("CloseRunningIxrozaProcesses::Exception thrown -- {0}", ex));
                    }
                }
            }

            if (!this.IsProcessesClosed())
            {
                this.Log.Info("Unable to close the running ixroza processes");
            }
        }

        /// <summary>
        /// Checks whether the ixroza processes are closed
        /// </summary>
        /// <returns>a flag denoting whether the ixroza processes are closed</returns>
        private bool IsProcessesClosed()
        {
            // Re-checks up to five times with no delay in between, so this gives the killed
            // processes very little time to exit.
            for (int index = 0; index < 5; index++)
            {
                if (!this.AreIxrozaProcessesRunning())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the application is installed in the system
        /// </summary>
        /// <returns>indication whether the application is installed or not</returns>
        public bool IsIxrozaViaClientInstalled()
        {
            // The DisplayName value is read under each product subkey of the Uninstall key, in the 64-bit view
            // and then the 32-bit view; a non-string or missing value counts as not installed.
            string installInformation = this.FindClientDisplayName(RegistryView.Registry64);
            if (installInformation != null)
            {
                return true;
            }

            installInformation = this.FindClientDisplayName(RegistryView.Registry32);
            if (installInformation != null)
            {
                return true;
            }

            this.Log.Info("ixroza via client is not installed on the system");
            return false;
        }

        /// <summary>
        /// Finds the display name of the ixroza via client among the product subkeys of the Uninstall key
        /// </summary>
        /// <param name="view">the registry view to search</param>
        /// <returns>the matching display name, or null if none is found</returns>
        private string FindClientDisplayName(RegistryView view)
        {
            const string uninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (RegistryKey uninstallKey = baseKey.OpenSubKey(uninstallKeyPath))
            {
                if (uninstallKey == null)
                {
                    return null;
                }

                foreach (string subKeyName in uninstallKey.GetSubKeyNames())
                {
                    string displayName = this.RegistryHelper.GetValueFromRegistry(RegistryHive.LocalMachine, view, uninstallKeyPath + @"\" + subKeyName, "DisplayName") as string;
                    if (displayName != null && displayName.Contains(myIxrozaViaClientName))
                    {
                        return displayName;
                    }
                }
            }

            return null;
        }
    }
}
