namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    using System;
    using System.Globalization;
    using System.Management;
    using System.Net;
    using System.Net.Sockets;
    using Microsoft.Win32;
    using ixroza.Applications.EntryLevel.Installer.Contracts;
    using ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService;
    using ixroza.Applications.EntryLevel.Installer.Preconditions.Helper;
    using ixroza.Applications.EntryLevel.Installer.Preconditions.Properties;
    using ixroza.Applications.Installer.MessageBoxHandling;

    /// <summary>
    /// Reads the machine facts the precondition checks combine
    /// </summary>
    internal sealed class SystemInfo : ISystemInfo
    {
        /// <summary>
        /// Registry key holding the Windows version and edition
        /// </summary>
        private const string WindowsVersionSubKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// Registry key holding the DNS domain the machine is joined to
        /// </summary>
        private const string TcpipParametersSubKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";

        /// <summary>
        /// Minimum number of processor cores (8 core Xeon Silver 4110 or similar)
        /// </summary>
        private const ulong RequiredProcessorCores = 8;

        /// <summary>
        /// Minimum installed physical memory (32 GB)
        /// </summary>
        private const ulong RequiredPhysicalMemory = 32UL * 1024 * 1024 * 1024;

        private IRegistryHelper myRegistryHelper;

        private IMessageBoxProvider myMessageBoxProvider;

        private DeploymentEnvironment myDistributionService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemInfo"/> class.
        /// </summary>
        /// <param name="log">the log object</param>
        public SystemInfo(ILog log)
        {
            this.Log = log;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemInfo"/> class; the dispatcher shows
        /// the internet check dialog on the UI thread.
        /// </summary>
        /// <param name="log">the log object</param>
        /// <param name="uiDispatcher">the UI dispatcher</param>
        public SystemInfo(ILog log, IDispatcher uiDispatcher) : this(log)
        {
            this.UIDispatcher = uiDispatcher;
        }

        internal ILog Log { get; set; }

        internal IDispatcher UIDispatcher { get; set; }

        internal IRegistryHelper RegistryHelper
        {
            get { return this.myRegistryHelper ?? (this.myRegistryHelper = new RegistryHelper()); }
            set { this.myRegistryHelper = value; }
        }

        internal IMessageBoxProvider MessageBoxProvider
        {
            get { return this.myMessageBoxProvider ?? (this.myMessageBoxProvider = new MessageBoxProvider()); }
            set { this.myMessageBoxProvider = value; }
        }

        /// <summary>
        /// Gets or sets the distribution service whose address the internet check reaches
        /// </summary>
        internal DeploymentEnvironment DistributionService
        {
            get { return this.myDistributionService ?? (this.myDistributionService = DeploymentEnvironment.GetDistributionService()); }
            set { this.myDistributionService = value; }
        }

        public Version Version
        {
            get
            {
                // Windows 10 and later keep their true version in the registry; Environment.OSVersion
                // reports 6.2 to a process without a compatibility manifest.
                object major = this.GetWindowsVersionValue("CurrentMajorVersionNumber");
                object minor = this.GetWindowsVersionValue("CurrentMinorVersionNumber");
                object revision = this.GetWindowsVersionValue("UBR");
                if (major is int && minor is int && int.TryParse(this.GetWindowsVersionValue("CurrentBuildNumber") as string, out int build))
                {
                    return new Version((int)major, (int)minor, build, revision is int ? (int)revision : 0);
                }

                return Environment.OSVersion.Version;
            }
        }

        public bool Is64Bit
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public bool IsHomeEdition
        {
            get
            {
                // Home editions are named Core, CoreN, CoreSingleLanguage and CoreCountrySpecific.
                string edition = this.GetWindowsVersionValue("EditionID") as string;
                return edition != null && edition.StartsWith("Core", StringComparison.OrdinalIgnoreCase);
            }
        }

        public string RegisteredDomain
        {
            get
            {
                return this.RegistryHelper.GetValueFromRegistry(RegistryHive.LocalMachine, RegistryView.Registry64, TcpipParametersSubKey, "Domain") as string;
            }
        }

        public bool IsUserConnectedToDomain
        {
            get
            {
                // The domain is reachable when its name resolves.
                try
                {
                    return Dns.GetHostAddresses(this.RegisteredDomain).Length > 0;
                }
                catch (SocketException ex)
                {
                    this.Log.Info(string.Format(CultureInfo.InvariantCulture, "domain {0} is not reachable -- {1}", this.RegisteredDomain, ex.Message));
                    return false;
                }
            }
        }

        public bool IsRequiredProcessorAvailable()
        {
            return SumOverWmi("NumberOfCores", "Win32_Processor") >= RequiredProcessorCores;
        }

        public bool IsRequiredRAMAvailable()
        {
            return SumOverWmi("Capacity", "Win32_PhysicalMemory") >= RequiredPhysicalMemory;
        }

        public bool IsGpuDriverExits()
        {
            // Lists every graphics card that has a driver version.
            return new GPUInformation().GetGraphicsCardsInfo().Count > 0;
        }

        public string CheckForInternetConnection()
        {
            try
            {
                using (WebRequest.Create(this.DistributionService.RestApiRootUrl).GetResponse())
                {
                    return Constants.SUCCESS;
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // The service answered, though with an error status, so the connection is there.
                ex.Response.Close();
                return Constants.SUCCESS;
            }
            catch (WebException ex)
            {
                this.Log.Info(string.Format(CultureInfo.InvariantCulture, "internet check failed -- {0}", ex.Message));
            }

            bool choice = false;
            this.UIDispatcher.Invoke(() => { choice = this.MessageBoxProvider.ShowChoice(Resources.MessageBox_Title_Installation, Resources.MessageBox_Content_InternetCheckError, Resources.ButtonCaption_Retry, Resources.ButtonCaption_Cancel, "error"); });
            return choice ? Constants.RETRY : Constants.CANCEL;
        }

        /// <summary>
        /// Adds up one property over every instance of a WMI class, e.g. the cores of all processors.
        /// </summary>
        private static ulong SumOverWmi(string property, string wmiClass)
        {
            ulong sum = 0;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select " + property + " from " + wmiClass))
            {
                foreach (ManagementBaseObject instance in searcher.Get())
                {
                    sum += Convert.ToUInt64(instance[property], CultureInfo.InvariantCulture);
                }
            }

            return sum;
        }

        private object GetWindowsVersionValue(string name)
        {
            return this.RegistryHelper.GetValueFromRegistry(RegistryHive.LocalMachine, RegistryView.Registry64, WindowsVersionSubKey, name);
        }
    }
}
