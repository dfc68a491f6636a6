/*
 * Holds the names, descriptions, default values and category labels of the remote access
 * configuration settings, plus helpers that turn monitor specifications into screen names. Monitor
 * names are read from Screen.AllScreens at call time, so results follow the current display
 * layout. LogicalToPhysicalDisplayName maps PRIMARY, SECONDARY, ALL and screen-name entries
 * through PrimaryDisplayName, SecondaryDisplayName and GetDisplayName.
 * ValidateMonitorSpecifications checks an initial monitor and an excluded-monitor list against
 * ValidInitialMonitorSpecifications and the current screens, then maps both through
 * LogicalToPhysicalDisplayName to reject overlaps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using ixroza.RemoteAccess.ExpertI.Internal.Connect;
using ixroza.RemoteAccess.ExpertI.Internal.Security;

namespace ixroza.RemoteAccess.ExpertI
{
   /// <summary>
   /// Has only static members; each setting is described by a Description, a DefaultValue where one
   /// exists, and a Category that points at one of the five category constants below.
   /// </summary>
   internal class ExpertIConfigConstants
   {
      /// <summary>
      /// Category labels shared by the settings' Category constants, so settings in the same group
      /// carry the same string.
      /// </summary>
      internal const string CategoryInvitedLogin = "InvitedLogin";
      internal const string CategoryUnattendedLogin = "UnattendedLogin";
      internal const string CategoryIntegratedScenario = "IntegratedScenario";
      internal const string CategoryGeneral = "General";
      internal const string CategoryUpdateUpgrade = "UpdateUpgrade";

      internal const string DefaultConnectionGateOpenTimeoutDescription = "Timeout in seconds the host is waiting for connections from remote viewers";
      internal const int DefaultConnectionGateOpenTimeoutDefaultValue = 120;
      internal const string DefaultConnectionGateOpenTimeoutCategory = CategoryInvitedLogin;

      internal const string UnattendedLoginEnabledDescription = "True or false to allow/disallow unattended login";
      internal const bool UnattendedLoginEnabledDefaultValue = false;
      internal const string UnattendedLoginEnabledCategory = CategoryUnattendedLogin;

      /// <summary>
      /// Unlike most settings here, the unattended login password has a description and category
      /// but no default value constant.
      /// </summary>
      internal const string UnattendedLoginPasswordDescription = "Hash code of unattended login password (max. 16 characters)";
      internal const string UnattendedLoginPasswordCategory = CategoryUnattendedLogin;

      internal const string UnattendedLoginConfirmationTimeoutDescription = "Timeout in seconds a local user can reject/confirm unattended login requests";
      internal const int UnattendedLoginConfirmationTimeoutDefaultValue = 30;
      internal const string UnattendedLoginConfirmationTimeoutCategory = CategoryUnattendedLogin;

      internal const string DefaultConfirmedUnattendedLoginAccessModeDescription = "Unattended login access mode if local user confirmed login request";
      internal const AccessModes DefaultConfirmedUnattendedLoginAccessModeDefaultValue = AccessModes.FullAccess;
      internal const string DefaultConfirmedUnattendedLoginAccessModeCategory = CategoryUnattendedLogin;

      internal const string UnattendedLoginNonConfirmedAccessModeDescription = "Unattended login access mode if no confirmation window could be shown to the user (typically if no vortal is running)";
      internal const AccessModes UnattendedLoginNonConfirmedAccessModeDefaultValue = AccessModes.NoAccess;
      internal const string UnattendedLoginNonConfirmedAccessModeCategory = CategoryUnattendedLogin;

      internal const string UnattendedLoginConfirmationTimeoutAccessModeDescription = "Unattended login access mode if the timeout expired in the local user confirmation window";
      internal const AccessModes UnattendedLoginConfirmationTimeoutAccessModeDefaultValue = AccessModes.FullAccess;
      internal const string UnattendedLoginConfirmationTimeoutAccessModeCategory = CategoryUnattendedLogin;

      internal const string UnattendedLoginScreenLockedAccessModeDescription = "Unattended login access mode if the user logon while ixroza screen lock is active";
      internal const AccessModes UnattendedLoginScreenLockedAccessModeDefaultValue = AccessModes.FullAccess;
      internal const string UnattendedLoginScreenLockedAccessModeCategory = CategoryUnattendedLogin;

      internal const string DefaultRequestedLoginAccessModeDescription = "Access mode proposed by default if local user invites for connection";
      internal const AccessModes DefaultRequestedLoginAccessModeDefaultValue = AccessModes.ViewOnly;
      internal const string DefaultRequestedLoginAccessModeCategory = CategoryInvitedLogin;

      /// <summary>
      /// The ranges quoted in description texts, such as 0-10 or 60-999999, are text only; nothing
      /// in this class checks setting values against them.
      /// </summary>
      internal const string MaxNumberOfConnectionsDescription = "Maximum number of simultaneous connected clients (0-10)";
      internal const int MaxNumberOfConnectionsDefaultValue = 1;
      internal const string MaxNumberOfConnectionsCategory = CategoryGeneral;

      internal const string MaxNumberOfOpenConnectionRequestsDescription = "Maximum number of simultaneous open connection requests waiting for client connections (0-10)";
      internal const int MaxNumberOfOpenConnectionRequestsDefaultValue = 1;
      internal const string MaxNumberOfOpenConnectionRequestsCategory = CategoryInvitedLogin;

      internal const string ClientIdleTimeoutDescription = "Timeout in seconds after that an idle remote viewer client will automatically shut down (60-999999)";
      internal const int ClientIdleTimeoutDefaultValue = 600;
      internal const string ClientIdleTimeoutCategory = CategoryGeneral;

      internal const string DefaultIntegratedMonitorDescription = "Default monitor, monitor number 1...n";
      internal const string DefaultIntegratedMonitorDefaultValue = "";
      internal const string DefaultIntegratedMonitorCategory = CategoryIntegratedScenario;

      internal const string DefaultIntegratedViewerWindowStateDescription = "Default viewer window state, Normal, FullScreen, FixedFullScreen, Desktop";
      internal const ViewerWindowState DefaultIntegratedViewerWindowStateDefaultValue = ViewerWindowState.FixedFullScreen;
      internal const string DefaultIntegratedViewerWindowStateCategory = CategoryIntegratedScenario;

      internal const string AllowMultiVncServerDescription = "True or false to allow/disallow multiple vnc server running simultanously";
      internal const bool AllowMultiVncServerDefaultValue = true;
      internal const string AllowMultiVncServerCategory = CategoryGeneral;

      internal const string ConnectionPortDescription = "Port number for establishing remote connections";
      internal const int ConnectionPortDefaultValue = 5902;
      internal const string ConnectionPortCategory = CategoryGeneral;

      internal const string AccessCodeSecurityLevelDescription = "Strength level of the generated password if user allows connection";
      internal const AccessCodeSecurityLevels AccessCodeSecurityLevelDefaultValue = AccessCodeSecurityLevels.Medium;
      internal const string AccessCodeSecurityLevelCategory = CategoryInvitedLogin;

      internal const string ServiceUnusedShutdownTimeoutDescription = "Timeout in seconds the extension service will shut down when idle";
      internal const int ServiceUnusedShutdownTimeoutDefaultValue = 300;
      internal const string ServiceUnusedShutdownTimeoutCategory = CategoryGeneral;

      /// <summary>
      /// Logical monitor keywords accepted in monitor specifications; LogicalToPhysicalDisplayName
      /// and the initial-monitor check compare against them ignoring case.
      /// </summary>
      internal const string LogicalMonitorSecondary = "SECONDARY";
      internal const string LogicalMonitorPrimary = "PRIMARY";
      internal const string LogicalAllMonitors = "ALL";
      internal const string InitialMonitorDescription = "Initial monitor to show when remote client connected (PRIMARY,SECONDARY,DISPLAY1...N,ALL = show all monitors; <empty> = nothing set)";
      internal const string InitialMonitorDefaultValue = LogicalMonitorPrimary;
      internal const string InitialMonitorCategory = CategoryGeneral;
      /// <summary>
      /// Aliases of the logical keywords under the initial monitor setting's name.
      /// </summary>
      internal const string InitialMonitorAllMonitorsValue = LogicalAllMonitors;
      internal const string InitialMonitorSecondaryMonitor = LogicalMonitorSecondary;

      /// <summary>
      /// ValidateMonitorSpecifications splits the excluded list on commas only, while
      /// LogicalToPhysicalDisplayName also splits on semicolons.
      /// </summary>
      internal const string ExcludedMonitorsDescription = "Excluded monitors not to show on remote client (comma separated list of PRIMARY,SECONDARY,DISPLAY1...N; <empty> = nothing set)";
      internal const string ExcludedMonitorsDefaultValue = "";
      internal const string ExcludedMonitorsCategory = CategoryGeneral;

      internal const string UnattendedLoginUserRoleDescription = "Comma separated list of required user role, group or operation";
      internal const string UnattendedLoginUserRoleDefaultValue = "";
      internal const string UnattendedLoginUserRoleCategory = CategoryUnattendedLogin;

      internal const string ConnectionSettingsDescription = "Serialized list of connection settings for surviving update/upgrade";
      internal const string ConnectionSettingsDefaultValue = "";
      internal const string ConnectionSettingsCategory = CategoryUpdateUpgrade;

      /// <summary>
      /// Returns the text after the last backslash, slash or dot of the screen's device name; for
      /// example, a device name of \\.\DISPLAY2 gives DISPLAY2. If none of these characters occurs,
      /// LastIndexOfAny returns -1 and the whole name is returned.
      /// </summary>
      internal static string GetDisplayName(Screen screen)
      {
         return screen.DeviceName.Substring(screen.DeviceName.LastIndexOfAny("\\/.".ToCharArray()) + 1);
      }

      /// <summary>
      /// Maps a comma- or semicolon-separated list of monitor specifications to a comma-separated
      /// list of screen names. PRIMARY and SECONDARY become the current primary and first
      /// non-primary screen names, and ALL stays ALL. A name matching a screen while ignoring case
      /// takes that screen's spelling, and any other entry passes through unchanged. For example,
      /// with DISPLAY1 primary and DISPLAY2 present, primary;display2 gives DISPLAY1,DISPLAY2.
      /// </summary>
      internal static string LogicalToPhysicalDisplayName(string logicalDisplayNames)
      {
         // Null, empty or whitespace-only input yields an empty string rather than the primary
         // screen.
         if (string.IsNullOrWhiteSpace(logicalDisplayNames))
         {
            return string.Empty;
         }
         List<string> validatedDisplays = new List<string>();
         string[] logicalDisplays = logicalDisplayNames.Split(new char[] { ';', ',' });
         for (int i = 0; i < logicalDisplays.Length; i++)
         {
            string logicalDisplayName = logicalDisplays[i];
            // An empty entry, as in PRIMARY,,ALL or a trailing comma, ends the loop and returns
            // only the primary screen name, dropping any entries already collected.
            if (string.IsNullOrEmpty(logicalDisplayName))
            {
               return PrimaryDisplayName;
            }
            else if (string.Compare(logicalDisplayName, LogicalMonitorPrimary, StringComparison.OrdinalIgnoreCase) == 0)
            {
               validatedDisplays.Add(PrimaryDisplayName);
            }
            else if (string.Compare(logicalDisplayName, LogicalAllMonitors, StringComparison.OrdinalIgnoreCase) == 0)
            {
               validatedDisplays.Add(LogicalAllMonitors);
            }
            else if (string.Compare(logicalDisplayName, LogicalMonitorSecondary, StringComparison.OrdinalIgnoreCase) == 0)
            {
               // When only one screen exists, SecondaryDisplayName is null, and string.Join writes
               // a null element as an empty string.
               validatedDisplays.Add(SecondaryDisplayName);
            }
            else
            {
               Screen screen = Screen.AllScreens.FirstOrDefault(s => string.Compare(ExpertIConfigConstants.GetDisplayName(s), logicalDisplayName, StringComparison.OrdinalIgnoreCase) == 0);
               if (screen != null)
               {
                  validatedDisplays.Add(ExpertIConfigConstants.GetDisplayName(screen));
               }
               else
               {
                  // Unknown names are kept as given, so the result can name a screen that is not
                  // currently attached.
                  validatedDisplays.Add(logicalDisplayName);
               }
            }
         }
         return string.Join(",", validatedDisplays);
      }

      internal static string PrimaryDisplayName
      {
         get
         {
            // First throws InvalidOperationException if no screen reports itself as primary.
            return GetDisplayName(Screen.AllScreens.First(s => s.Primary));
         }
      }
      internal static string SecondaryDisplayName
      {
         get
         {
            // Picks the first non-primary screen in Screen.AllScreens order; the property returns
            // null when only the primary screen exists.
            Screen secondaryScreen = Screen.AllScreens.FirstOrDefault(s => s.Primary == false);
            if (secondaryScreen == null)
            {
               return null;
            }
            return GetDisplayName(secondaryScreen);
         }
      }
      /// <summary>
      /// Rebuilt on every read as PRIMARY, SECONDARY, each current screen name, then ALL. A caller
      /// that reads it twice, as the error text in ValidateMonitorSpecifications does, queries the
      /// screens again.
      /// </summary>
      internal static IEnumerable<string> ValidInitialMonitorSpecifications
      {
         get
         {
            List<string> values = new List<string> { LogicalMonitorPrimary, LogicalMonitorSecondary };
            values.AddRange(Screen.AllScreens.Select(s => GetDisplayName(s)));
            values.Add(LogicalAllMonitors);
            return values;
         }
      }

      /// <summary>
      /// Trace domain for the RVTrace scope opened in ValidateMonitorSpecifications.
      /// </summary>
      private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ExpertIConfigConstants));

      /// <summary>
      /// Returns true when both specifications pass; otherwise it logs the message through the
      /// trace scope and throws ExpertIConfigurationException, so it never returns false. A null or
      /// empty argument skips its checks.
      /// </summary>
      internal static bool ValidateMonitorSpecifications(string initialMonitorSpecification, string excludedMonitorsSpecification)
      {
         using (RVTrace tc = new RVTrace(ExpertIConfigConstants.myTraceDomain, "ValidateMonitorSpecifications"))
         {
            if (!string.IsNullOrEmpty(initialMonitorSpecification))
            {
               // The initial monitor must equal one entry of ValidInitialMonitorSpecifications
               // while ignoring case, so it is a single value, not a list.
               if (!ValidInitialMonitorSpecifications.Any(s => string.Compare(s, initialMonitorSpecification, StringComparison.OrdinalIgnoreCase) == 0))
               {
                  string errorText = string.Format(CultureInfo.InvariantCulture, "Invalid initial monitor specification '{0}', possible values are '{1}'", initialMonitorSpecification, string.Join(",", ValidInitialMonitorSpecifications));
                  tc.Error(errorText);
                  throw new ExpertIConfigurationException(errorText);
               }
            }
            if (!string.IsNullOrEmpty(excludedMonitorsSpecification))
            {
               // Allowed excluded entries are the current screen names plus SECONDARY and PRIMARY;
               // ALL is not among them.
               List<string> displays = Screen.AllScreens.Select(s => GetDisplayName(s)).ToList();
               displays.Add(LogicalMonitorSecondary);
               displays.Add(LogicalMonitorPrimary);
               // List.Contains compares ordinally, so entries here must match the case of the
               // screen names and keywords, and an empty entry from a stray comma fails the check.
               if (!excludedMonitorsSpecification.Split(new char[] { ',' }).All(s => displays.Contains(s)))
               {
                  string errorText = string.Format(CultureInfo.InvariantCulture, "Invalid excluded monitors specification '{0}'", excludedMonitorsSpecification);
                  tc.Error(errorText);
                  throw new ExpertIConfigurationException(errorText);
               }
               if (!string.IsNullOrEmpty(initialMonitorSpecification))
               {
                  // checking in physical names is fine, previous check execution has proofed to be OK
                  string[] physExcludedMonitors = LogicalToPhysicalDisplayName(excludedMonitorsSpecification).Split(new char[] { ',' });
                  // Both sides are mapped to screen names so that different spellings of one
                  // screen collide. For example, initial PRIMARY and excluded DISPLAY1, when
                  // DISPLAY1 is the primary screen, both become DISPLAY1 and the next check
                  // throws.
                  string physInitialMon = LogicalToPhysicalDisplayName(initialMonitorSpecification);
                  if (!physExcludedMonitors.All(m => string.Compare(m, physInitialMon, StringComparison.OrdinalIgnoreCase) != 0))
                  {
                     string errorText = string.Format(CultureInfo.InvariantCulture, "Excluded monitors '{0}' cannot contains initial monitor '{1}'", excludedMonitorsSpecification, initialMonitorSpecification);
                     tc.Error(errorText);
                     throw new ExpertIConfigurationException(errorText);
                  }
                  // Initial ALL maps to ALL, which the excluded list cannot contain, so it passes
                  // the overlap check and is rejected here instead whenever any monitor is
                  // excluded.
                  if (string.Compare(physInitialMon, LogicalAllMonitors, StringComparison.OrdinalIgnoreCase) == 0)
                  {
                     string errorText = string.Format(CultureInfo.InvariantCulture, "Excluded monitors '{0}' cannot be used if all monitors are intially shown '{1}'", excludedMonitorsSpecification, initialMonitorSpecification);
                     tc.Error(errorText);
                     throw new ExpertIConfigurationException(errorText);
                  }
               }
            }
            return true;
         }
      }
   }
}
