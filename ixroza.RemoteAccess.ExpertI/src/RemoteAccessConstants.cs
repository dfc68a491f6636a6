/*
 * Holds the names, keys, paths, limits and codes shared by the remote access library: registry
 * names, named synchronization objects, configuration file locations with placeholder tokens,
 * viewer URL option prefixes and help topic IDs. Besides constants it keeps one mutable
 * process-wide switch and a table that maps reject-reason resource IDs to numeric codes, with
 * lookups in both directions. Path constants are concatenated at compile time from a root token
 * and a relative part, and callers must resolve the tokens before use.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;

namespace ixroza.RemoteAccess.ExpertI
{
	/// <summary>
	/// Constants for the ixroza.RemoteAccess.ExpertI library.
	/// </summary>
	public static class RemoteAccessConstants
	{
		#region public constants
		/// <summary>
		/// Maximum length of username used in authentication
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "ixroza coding convention allows: <type>_<content> naming")]
		[SuppressMessage("Microsoft.Usage", "CA1805:DoNotInitializeUnnecessarily", Justification = "Readability is better")]
		internal static readonly int MAX_USERNAME_LEN = 64;
        /// <summary>
        /// Maximum length of password used in authentication
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "ixroza coding convention allows: <type>_<content> naming")]
        [SuppressMessage("Microsoft.Usage", "CA1805:DoNotInitializeUnnecessarily", Justification = "Readability is better")]
        internal static readonly int MAX_PASSWORD_LEN = 16;
        #endregion

        internal static readonly string RegStorageViewerState = "LastUsedViewerState";

		#region help id related public constants (topicId in CHM)
        /// <summary>
        /// AuthenticationHelpID and ConnectHelpID hold the same value, so a help lookup by either
        /// resolves to the same topic.
        /// </summary>
        internal static readonly string AuthenticationHelpID = "BE25A52D-3702-4360-B2A5-A437E6E994D7";
        internal static readonly string ConnectHelpID = "BE25A52D-3702-4360-B2A5-A437E6E994D7";
        internal static readonly string IdleTimeoutHelpID = "C3D15F77-1C66-46E5-A69A-B1D966EDA174";
        /// <summary>
        /// Unlike its neighbours this is not GUID-shaped; it is a plain identifier string kept in
        /// this region.
        /// </summary>
        internal static readonly string VncServerSimulator_UID = "Expi_Sim4Test";
        internal static readonly string WaitingForConnectionEstablishedHelpID = "65DADA96-A862-4E1B-A2FF-CE910E306E18";
		internal static readonly string ProvideAccessHelpID = "EE174712-D82F-4C3A-8C95-EEF92F09953D";
		internal static readonly string ConnectionStatusHelpID = "7CA42DDC-0A42-4DB7-B947-D1AE6EF846FE";
        internal static readonly string ConnectToServerHelpID = "F8AE9725-36B1-4645-91A5-673F1A02EF61";
        internal static readonly string WaitForConnectionHelpID = "2156618F-5331-4114-84AB-86E21793F1C0";
        internal static readonly string VerifyUnattendedLoginHelpID = "2A7229EA-0527-4593-B42B-75957E573A18";
		/// <summary>
		/// There are five tooltip IDs here, one per tools-button action (add, edit, remove, move
		/// up, move down), each with a distinct value.
		/// </summary>
		internal static readonly string ToolsButtonAddItemTooltipHelpID = "DC5732D7-7A2F-4151-9849-1EA0B690A2CC";
		internal static readonly string ToolsButtonEditItemTooltipHelpID = "AC855161-6649-497E-AB65-2A3320E044AE";
		internal static readonly string ToolsButtonRemoveItemTooltipHelpID = "BF2E5BB7-27D5-4B50-9AF6-446E96CFF3D3";
		internal static readonly string ToolsButtonMoveUpTooltipHelpID = "E4577C76-DCB4-4883-8C91-82F7CAC5CCE4";
		internal static readonly string ToolsButtonMoveDownTooltipHelpID = "C390C7FA-012E-4457-9FFE-528293BD4F6E";
        #endregion

        #region public constants


        /// <summary>
        /// The multi instance global unique mutex that is used to synchronize access to the synchronization mechanism.
        /// </summary>
        public static readonly string ExtensionServiceSingletonMutex = "ixroza.RemoteAccess.ExpertI.ExtensionService.Singleton";

        /// <summary>
        /// The multi instance global unique named mutex that indicates whether the extension service is up and running.
        /// </summary>
        public static readonly string ExtensionServiceUpAndRunningEvent = "ixroza.RemoteAccess.ExpertI.ExtensionService.UpAndRunning";

        /// <summary>
        /// The multi instance global unique named mutex that indicates whether the proxy server is up and running.
        /// </summary>
        public static readonly string ProxyServerUpAndRunningEvent = "ixroza.RemoteAccess.ExpertI.ProxyServer.UpAndRunning";

        /// <summary>
        /// The multi instance global unique named mutex that indicates whether the default accounts settings
        /// are currently queried or set by some service/application instance.
        /// </summary>
        public static readonly string ConnectionSettingsDefaultAccountsMutex = "ixroza.RemoteAccess.ExpertI.Viewer.DefaultAccountsSynchMutex";

        /// <summary>
        /// The default synchronous timeout in which the service should be able to start.
        /// </summary>
        public static readonly int DEFAULT_EXTENSIONSERVICE_RUNNING_SYNCH_WAITTIME_MS = 5000; // 5 seconds
        #endregion

        #region registry related internal constants
        /// <summary>
        /// Given without a hive, so the code that opens it chooses the root key.
        /// </summary>
        internal const string RegStorageSubKey = @"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI";
        internal const string RegStorageVncViewer = @"VncViewer";
		internal const string RegStorageVncServer = @"VncServer";
		internal const string RegStorageVncViewerIniFile = @"VncViewerIniFile";
		internal const string RegStorageVncServerPort = @"VncServerPort";
		internal const string RegStorageRemoteAccessViewer = @"RemoteAccessViewer";
		internal const string RegStorageViewerVersion = @"ViewerVersion";
		internal const string RegStorageServerVersion = @"ServerVersion";
	    #endregion

        #region environment related constants
        /// <summary>
        /// These are environment variable names only; their values come from the process
        /// environment at run time.
        /// </summary>
        internal const string ExpertILicenseExtensionPathEnvVariable = @"REMOTE_ACCESS_EXPERTI_LICENSE_EXTENSION_PATH";
        internal const string ExpertIAllowLoopbackEnvVariable = @"REMOTE_ACCESS_EXPERTI_ALLOW_LOOPBACK";
        internal const string ExpertISuppressAnonymizingDiagnosticsDataEnvVariable = @"REMOTE_ACCESS_EXPERTI_SUPPRESS_ANONYMIZING_DIAGNOSTICSDATA";
	    #endregion

        #region configuration related constants
        /// <summary>
        /// $COMMONPROGRAMDATA$ is dollar-delimited rather than a %VAR% reference, so
        /// Environment.ExpandEnvironmentVariables leaves it untouched and it must be translated
        /// some other way. ConnectionSettingsFilePath compiles to
        /// "$COMMONPROGRAMDATA$\...\ixroza.RemoteAccess.ExpertI.ConnectionSettings.dat".
        /// </summary>
        internal const string ConnectionSettingsRootPath =
	        @"$COMMONPROGRAMDATA$";
        internal const string ConnectionSettingsFilePath =
	        ConnectionSettingsRootPath +
	        @"\Siemens\ixroza\ixroza.RemoteAccess.ExpertI.ConnectionSettings.dat";

        /// <summary>
        /// Works like the root above but with its own token; ExpertILocalAppdataPath, for example,
        /// compiles to "$LOCALPROGRAMDATA$\ixroza".
        /// </summary>
        internal const string LocalAppDataRootPath =
            @"$LOCALPROGRAMDATA$";
        internal const string ConnectionSettingeDefaultAccountsFilePath =
            LocalAppDataRootPath +
            @"\Siemens\ixroza\ixroza.RemoteAccess.ExpertI.ConnectionSettingDefaultAccounts.dat";

        internal const string ExpertILocalAppdataPath =
            LocalAppDataRootPath +
            @"\ixroza";

        internal const string CurrentServerVersion = @"2.1.1.0";
        internal const string CurrentViewerVersion = @"2.1.1.0";
        internal const string ExpertIHeaderSvrInfo = @"EXPERTICLIENTSVRINFO";
        internal const string ExpertINameSpaceUrn = @"urn:siemens-ixroza:RemoteAccess.ExpertI";
	    #endregion

        #region connection related constants
        internal const string PasswordToPortSeparator = "#";
	    /// <summary>
	    /// 5900 is the standard RFB port for VNC display 0.
	    /// </summary>
	    internal const int DefaultVncPort = 5900;
	    #endregion

        #region viewer related constants

        // ixrozaClassic URL option
        internal const string ixrozaClassicOption = "classic://";
        // ixrozaDirectLogin URL option
        internal const string ixrozaDirectLoginOption = "directlogin://";
        // Show all qualities for VNC option
        internal const string ShowAllQualityOption = "allqualities://";
        // Delayed connect option
        internal const string DelayedConnectOption = "experti8://";
        // Socks4 option
        internal const string Socks4Option = "s4:[";
        // Socks5NoAuth option
        internal const string Socks5NoAuthOption = "s5:[";
        // Socks closing tag
        internal const string SocksOptionEnd = "]//";

        // VNCSocks4Option option
        internal const string VNCSocks4Option = "40:";
        // VNCSocks5NoAuth option
        internal const string VNCSocks5NoAuthOption = "50:";
	    #endregion

        #region VNC diagnostics related constants
        /// <summary>
        /// %MED_CONFIG% is percent-delimited, so Environment.ExpandEnvironmentVariables can resolve
        /// it, unlike the $...$ tokens above.
        /// </summary>
        internal const string ClientAppSettingsFilePath =
        @"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.ClientAppSettings.config";
        #endregion

        #region extension related constants
        internal const string DiagnosticsExtensionConfigFilePath =
        @"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.DiagnosticsExtension.config";
        internal const string ConfigurationExtensionConfigFilePath =
        @"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.ConfigurationExtension.config";
        internal const string UserLoginExtensionConfigFilePath =
        @"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.UserLoginExtension.config";

        /// <summary>
        /// LicenseHandling resolves this path through GetMedBinPathForLicensing. That method puts
        /// the first existing directory among MED_BIN_CLIENT, MED_BIN_SERVER and MED_CONFIG in
        /// place of %MED_CONFIG%. The file holds the plug-in path as Base64 of its UTF-8 bytes.
        /// </summary>
        internal const string LicenseExtensionPathFilePath =
        @"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.LicenseExtensionPath.dat";
	    #endregion

        #region ini file override env variable
        internal const string ExpertIAlternativeConfigSettingsFileEnvVariable = @"IXROZA_REMOTEACCESS_CONNECTIONSETTINGS";
        internal const string ExpertIAlternativeConfigSettingDefaultAccountsFileEnvVariable = @"IXROZA_REMOTEACCESS_CONNECTIONSETTING_DEFAULTACCOUNTS";
	    #endregion

        #region EventLog related constants
        /// <summary>
        /// "Application" is the standard Windows event log; EventLogSource is the source name under
        /// which entries appear there.
        /// </summary>
        internal const string EventLogName = "Application";
        internal const string EventLogSource = "ixroza.Expert-i";
        #endregion
        #region Default Color Settings related Constants
        // The name of the file that contains last saved custom color definitions in the viewer.
        internal const string LastSetCustomColorDefinitionsFile = "ixroza.RemoteAccess.ExpertI.LastSetCustomColorDefinitions.xml";
        // The name of the file that contains custom color definitions which will be loaded onto the vncviewer during initialization
        internal const string DefaultVncCustomColorsFilePath =
            @"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.DefaultVncCustomColors.xml";
        #endregion

        /// <summary>
        /// Uses the same $COMMONPROGRAMDATA$ token as ConnectionSettingsRootPath but spells it
        /// inline, under a different folder tree and as an .ini file.
        /// </summary>
        internal const string ClassicIxrozaConnectionSettingsFilePath = @"$COMMONPROGRAMDATA$\Siemens_Healthcare\Expert_i\Expert_iConnections.ini";

        /// <summary>
        /// Maps each reject-reason resource ID to the numeric codes that stand for it. The codes
        /// are unique across all entries (10 to 29, 100, 200, 300, 400 and 500 to 512), so a
        /// reverse lookup finds at most one key in whatever order the dictionary enumerates. Only
        /// the SOCKS proxy failure entry has more than one code.
        /// </summary>
        private static readonly IDictionary<string, int[]> myRejectionReasons = new Dictionary<string, int[]>
        {
            { "REJECT_REASON_NOCONNECTIONALLOWED", new int[] { 10 } },
            { "REJECT_REASON_FULLACCESSNOTALLOWED", new int[] { 11 } },
            { "REJECT_REASON_INERRORSTATE", new int[] { 12 } },
            { "REJECT_REASON_SERVICE_DISPOSED", new int[] { 13 } },
            { "REJECT_REASON_INCONSISTENT_SECURITY", new int[] { 14 } },
            { "REJECT_REASON_NONSECURECONNECTION", new int[] { 15 } },
            { "REJECT_REASON_ONECONNECTION_IN_USE", new int[] { 16 } },
            { "REJECT_REASON_ALLCONNECTIONS_IN_USE", new int[] { 17 } },
            { "REJECT_REASON_RESTRICTION", new int[] { 18 } },
            { "REJECT_REASON_REFUSED", new int[] { 19 } },
            { "REJECT_REASON_WRONGPWD", new int[] { 20 } },
            { "REJECT_REASON_LOGINFAILED", new int[] { 21 } },
            { "REJECT_REASON_LOOPBACK_CONNECTION", new int[] { 22 } },
            { "REJECT_REASON_NOCLIENTAPPLRUNNING", new int[] { 23 } },
            { "REJECT_REASON_ACCOUNTDISABLED", new int[] { 24 } },
            { "REJECT_REASON_PASSWORDEXPIRED", new int[] { 25 } },
            { "REJECT_REASON_PASSWORDMUSTCHANGE", new int[] { 26 } },
            { "REJECT_REASON_INVALIDCREDENTIALS", new int[] { 27 } },
            { "REJECT_REASON_NOTINROLE", new int[] { 28 } },
            { "REJECT_REASON_NOPERMISSIONFOROPERATION", new int[] { 29 } },

            { "REJECT_REASON_UNKNOWN_MSG_RECEIVED", new int[] { 100 } },
            { "REJECT_REASON_SEND_MSG_TO_EXTSVC_FAILED", new int[] { 200 } },
            { "REJECT_REASON_UNDEFINED_AUTHENTICATION_RESULT", new int[] { 300 } },
            { "REJECT_REASON_CONNECTION_FAILED", new int[] { 400 } },

            { "REJECT_REASON_SOCKSPROXY_FAILURE", new int[] { 500, 501, 502, 503, 504, 505, 506, 507, 508, 509, 510, 511, 512 } },
        };

        /// <summary>
        /// A static auto-property that stays false until something sets it; when true,
        /// CvtToAnonymizedString skips its length-and-hash form for every caller in the app domain.
        /// </summary>
        internal static bool SuppressAnonymizingDiagnosticsData
        {
            get;
            set;
        }

        /// <summary>
        /// Scans the entries for one whose code array contains reasonCode. With no match,
        /// FirstOrDefault yields a default KeyValuePair whose Key is null. So 505 returns
        /// REJECT_REASON_SOCKSPROXY_FAILURE and an unlisted code such as 30 returns null.
        /// </summary>
        internal static string GetResourceIDFromRejectReasonCode(int reasonCode)
        {
            return myRejectionReasons.FirstOrDefault(kvp => kvp.Value.Contains(reasonCode)).Key;
        }

        /// <summary>
        /// Returns the entry's first code, so REJECT_REASON_SOCKSPROXY_FAILURE gives 500 and
        /// REJECT_REASON_WRONGPWD gives 20; an unknown ID gives -1. Keys match exactly and
        /// case-sensitively, and a null ID makes ContainsKey throw ArgumentNullException.
        /// </summary>
        internal static int GetRejectReasonCode(string resourceIDString)
        {
            if (!myRejectionReasons.ContainsKey(resourceIDString))
            {
                return -1;
            }
            return myRejectionReasons[resourceIDString][0];
        }
    }
}
