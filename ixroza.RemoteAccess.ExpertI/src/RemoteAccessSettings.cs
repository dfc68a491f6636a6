/*
 * Stores and reads the remote-access settings: VNC viewer and server paths, port and versions in
 * the registry, connection settings and default accounts in files, and viewer state per user.
 * Machine values live under HKEY_LOCAL_MACHINE in a subkey named after the DeploymentContext,
 * which BuildBinaryPath builds, while viewer state uses the same layout under HKEY_CURRENT_USER.
 * InstallServerHook writes the Integrated values that the Get methods later read, and
 * UninstallServerHook removes them again. Paths pass through TranslateEnvironments, which falls
 * back to the application base directory for unset placeholders. Nearly every method wraps its
 * work in an RVTrace scope for entry, exit and duration traces.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.IO;
using System.Globalization;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Reflection;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Resources;

namespace ixroza.RemoteAccess.ExpertI
{
	/// <summary>
	/// See <see cref="IRemoteAccessSettings"/>.
	/// </summary>
	internal sealed class RemoteAccessSettings : IRemoteAccessSettings
	{
		/// <summary>
		/// One trace domain shared by all members that trace; the RVTrace scopes below only write
		/// when tracing is on at the moment they are constructed.
		/// </summary>
		private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(RemoteAccessSettings));

		/// <summary>
		/// Constructor.
		/// </summary>
		internal RemoteAccessSettings()
		{
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetVncViewerPath"/>.
		/// </summary>
		string IRemoteAccessSettings.GetVncViewerPath(DeploymentContext context)
		{
			// The explicit interface implementations can only be called through an
			// IRemoteAccessSettings reference, which is why the class casts this to the interface
			// when it calls them itself.
			using (new RVTrace(myTraceDomain, "GetVncViewerPath"))
			{
				// Registry.GetValue returns null when the key or value is missing, and "as string"
				// also gives null for a non-string value kind; null is returned as is instead of
				// being translated.
				string result = Microsoft.Win32.Registry.GetValue(BuildBinaryPath(context), "VncViewer", null) as string;
				return result == null ? null : TranslateEnvironments(result);
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetVncServerPath"/>.
		/// </summary>
		string IRemoteAccessSettings.GetVncServerPath(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "GetVncServerPath"))
			{
				// see also method InstallServerHook
				string result = Microsoft.Win32.Registry.GetValue(BuildBinaryPath(context), "VncServer", null) as string;
				// Unlike the viewer path, this value is only expanded and not passed through
				// TranslateEnvironments, so an unset %MED_BIN% stays literal; InstallServerHook
				// stores the value already translated.
				return result == null ? null : Environment.ExpandEnvironmentVariables(result);
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetVncViewerIniFilePath"/>.
		/// </summary>
		string IRemoteAccessSettings.GetVncViewerIniFilePath(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "GetVncViewerIniFilePath"))
			{
				// Read from the same key as the binaries and translated like the viewer path.
				string result = Microsoft.Win32.Registry.GetValue(BuildBinaryPath(context), "VncViewerIniFile", null) as string;
				return result == null ? null : TranslateEnvironments(result);
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetRemoteAccessViewerPath"/>.
		/// </summary>
		string IRemoteAccessSettings.GetRemoteAccessViewerPath(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "GetRemoteAccessViewerPath"))
			{
				string result = Microsoft.Win32.Registry.GetValue(BuildBinaryPath(context), "RemoteAccessViewer", null) as string;
				// Expanded only, as with the server path.
				return result == null ? null : Environment.ExpandEnvironmentVariables(result);
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetVncServerPort"/>.
		/// </summary>
		int IRemoteAccessSettings.GetVncServerPort(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "GetVncServerPort"))
			{
				// The port is stored as a string value, in the form SetVncServerPort writes.
				string result = Microsoft.Win32.Registry.GetValue(BuildBinaryPath(context), "VncServerPort", null) as string;
				// The initial -1 is never returned: TryParse overwrites it, and a missing, blank
				// or non-numeric value falls through to 0. For example, "5900" gives 5900 and
				// "abc" gives 0, so 0 means "not configured".
				int portNumber = -1;
				if (!string.IsNullOrWhiteSpace(result) && Int32.TryParse(result, out portNumber))
					return portNumber;
				return 0;
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.SetVncServerPort"/>.
		/// </summary>
		void IRemoteAccessSettings.SetVncServerPort(DeploymentContext context, int port)
		{
			using (new RVTrace(myTraceDomain, "SetVncServerPort"))
			{
				// Stored as text so that GetVncServerPort can parse it back.
				Microsoft.Win32.Registry.SetValue(BuildBinaryPath(context), "VncServerPort", port.ToString(), RegistryValueKind.String);
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetViewerVersion"/>.
		/// </summary>
		string IRemoteAccessSettings.GetViewerVersion(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "GetViewerVersion"))
			{
				// Null when nothing is stored for this context; GetDiagnostics uses this value to
				// decide whether it lists a context at all.
				return Microsoft.Win32.Registry.GetValue(BuildBinaryPath(context), "ViewerVersion", null) as string;
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetServerVersion"/>.
		/// </summary>
		string IRemoteAccessSettings.GetServerVersion(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "GetServerVersion"))
			{
				return Microsoft.Win32.Registry.GetValue(BuildBinaryPath(context), "ServerVersion", null) as string;
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.IsVncServerInstalled"/>.
		/// </summary>
		bool IRemoteAccessSettings.IsVncServerInstalled(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "IsVncServerInstalled"))
			{
				string vncServerPath = ((IRemoteAccessSettings)this).GetVncServerPath(context);
				if (String.IsNullOrWhiteSpace(vncServerPath))
					return false;
				// Quotes are trimmed because the stored path may be quoted, so
				// "\"C:\vnc\server.exe\"" checks C:\vnc\server.exe; File.Exists returns false
				// rather than throwing for an invalid path.
				return File.Exists(vncServerPath.Trim('"'));
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.IsVncViewerInstalled"/>.
		/// </summary>
		bool IRemoteAccessSettings.IsVncViewerInstalled(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "IsVncViewerInstalled"))
			{
				// Same check as IsVncServerInstalled, applied to the viewer path.
				string vncViewerPath = ((IRemoteAccessSettings)this).GetVncViewerPath(context);
				if (String.IsNullOrWhiteSpace(vncViewerPath))
					return false;
				return File.Exists(vncViewerPath.Trim('"'));
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetConnectionSettings"/>.
		/// </summary>
		string IRemoteAccessSettings.GetConnectionSettings()
		{
			using (new RVTrace(myTraceDomain, "GetConnectionSettings"))
			{
				// Returns the whole file text, or null when no file exists yet; nothing here
				// parses it.
				string configFilePath = BuildConfigSettingsPath();
				if (File.Exists(configFilePath))
					return File.ReadAllText(configFilePath);
				return null;
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.SetConnectionSettings"/>.
		/// </summary>
		void IRemoteAccessSettings.SetConnectionSettings(string connectionSettingsSerializedValue)
		{
			using (new RVTrace(myTraceDomain, "SetConnectionSettings"))
			{
				string localConfigFilePath = BuildConfigSettingsPath();
				// The directory is created first because File.WriteAllText does not create missing
				// folders.
				string configFilePath = Path.GetDirectoryName(localConfigFilePath);
				if (!Directory.Exists(configFilePath))
					Directory.CreateDirectory(configFilePath);
				// Unicode here means UTF-16 with a byte order mark, which File.ReadAllText in
				// GetConnectionSettings detects on reading; any existing file is overwritten.
				File.WriteAllText(localConfigFilePath, connectionSettingsSerializedValue, System.Text.Encoding.Unicode);

				// Grant EVERYONE full control.
				FileSecurity fileSecurity = File.GetAccessControl(localConfigFilePath);
				// The rule is only added to the in-memory security object; it takes effect when
				// SetAccessControl writes it back below. InheritanceFlags.None fits because a file
				// has no children.
				fileSecurity.AddAccessRule(
					new FileSystemAccessRule(
						new SecurityIdentifier(WellKnownSidType.WorldSid, null),
						FileSystemRights.FullControl,
						InheritanceFlags.None,
						PropagationFlags.None,
						AccessControlType.Allow));
				File.SetAccessControl(localConfigFilePath, fileSecurity);
			}
		}

		/// <summary>
		/// Constructs the path to store connection settings.
		/// </summary>
		/// <returns>Path to the config file.</returns>
		internal static string BuildConfigSettingsPath()
		{
			using (new RVTrace(myTraceDomain, "BuildConfigSettingsPath"))
			{
				// An environment variable overrides the location. Its value passes through
				// TranslateEnvironments, so it may contain %MED_CONFIG%, %MED_BIN% or
				// $LOCALPROGRAMDATA$.
				string fullPath = Environment.GetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTINGS");
				if (!String.IsNullOrWhiteSpace(fullPath))
					return TranslateEnvironments(fullPath);

				// The default lies in the machine-wide common application data folder, so all
				// users share one connection settings file, unlike the per-user default accounts
				// file.
				var storagePath = ("$COMMONPROGRAMDATA$\\Siemens\\ixroza\\ixroza.RemoteAccess.ExpertI.ConnectionSettings.dat");
				storagePath = storagePath.Replace("$COMMONPROGRAMDATA$", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
				return storagePath;
			}
		}

		/// <summary>
		/// Returns one account per line of the file, or null when the file does not exist, so
		/// callers must treat null apart from an empty array.
		/// </summary>
		IEnumerable<string> IRemoteAccessSettings.GetConnectionSettingDefaultAccounts()
		{
			using (new RVTrace(myTraceDomain, "GetConnectionSettingUsers"))
			{
				string configFilePath = BuildConfigSettingDefaultAccountsPath();
				if (File.Exists(configFilePath))
					return File.ReadAllLines(configFilePath);
				return null;
			}
		}

		void IRemoteAccessSettings.SetConnectionSettingDefaultAccounts(IEnumerable<string> connectionSettingDefaultAccounts)
		{
			using (new RVTrace(myTraceDomain, "SetConnectionSettingUsers"))
			{
				string localConfigFilePath = BuildConfigSettingDefaultAccountsPath();
				string configFilePath = Path.GetDirectoryName(localConfigFilePath);
				if (!Directory.Exists(configFilePath))
					Directory.CreateDirectory(configFilePath);
				// Each account becomes one UTF-16 line; the sequence must not be null, since
				// File.WriteAllLines rejects null.
				File.WriteAllLines(localConfigFilePath, connectionSettingDefaultAccounts, System.Text.Encoding.Unicode);
			}
		}

		/// <summary>
		/// Constructs the path to store the default accounts for connection setting dialogs.
		/// </summary>
		/// <returns>Path to the file.</returns>
		internal static string BuildConfigSettingDefaultAccountsPath()
		{
			using (new RVTrace(myTraceDomain, "BuildConfigSettingDefaultAccountsPath"))
			{
				// Same override scheme as BuildConfigSettingsPath, with its own variable.
				string fullPath = Environment.GetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTING_DEFAULTACCOUNTS");
				if (!String.IsNullOrWhiteSpace(fullPath))
					return TranslateEnvironments(fullPath);

				// The default lies in the per-user LocalApplicationData folder, so each user has
				// their own default accounts file.
				var storagePath = ("$LOCALPROGRAMDATA$\\Siemens\\ixroza\\ixroza.RemoteAccess.ExpertI.ConnectionSettingDefaultAccounts.dat");
				storagePath = storagePath.Replace("$LOCALPROGRAMDATA$", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
				return storagePath;
			}
		}

		/// <summary>
		/// Get the path to LocalApplicationData/ixroza and create it if it does not exist.
		/// </summary>
		/// <param name="createDirectoryIfNotExist">Whether the directory is created when it does not exist.</param>
		/// <returns>The path.</returns>
		internal static string GetLocalExpertIAppDataPath(bool createDirectoryIfNotExist)
		{
			using (new RVTrace(myTraceDomain, "GetLocalExpertIAppDataPath"))
			{
				// The placeholder is replaced right away, so the result is the user's
				// LocalApplicationData folder plus one fixed subfolder.
				var path = ("$LOCALPROGRAMDATA$\\ixroza");
				path = path.Replace("$LOCALPROGRAMDATA$", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
				// The directory is only created when asked for; otherwise the caller may receive a
				// path that does not exist yet.
				if (createDirectoryIfNotExist && !Directory.Exists(path))
					Directory.CreateDirectory(path);

				return path;
			}
		}

		/// <summary>
		/// Get the path to the file in the local ixroza app data directory containing the custom color definitions set at the last RA session.
		/// </summary>
		/// <param name="createDirectoryIfNotExist">Whether the directory is created when it does not exist.</param>
		/// <returns>The path.</returns>
		internal static string GetLastSetCustomColorDefinitionsFilePath(bool createDirectoryIfNotExist)
		{
			using (new RVTrace(myTraceDomain, "GetLastSetCustomColorDefinitionsFilePath"))
			{
				// The file name is appended to the directory, and the flag is passed through, so
				// at most the directory is created here, never the file.
				return Path.Combine(GetLocalExpertIAppDataPath(createDirectoryIfNotExist), "ixroza.RemoteAccess.ExpertI.LastSetCustomColorDefinitions.xml");
			}
		}

		/// <summary>
		/// Constructs the machine registry path holding the binary settings for the given deployment context.
		/// </summary>
		internal static string BuildBinaryPath(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "BuildBinaryPath"))
			{
				// For example, DeploymentContext.Integrated yields HKEY_LOCAL_MACHINE\<product
				// key>\Integrated, since the enum is formatted by its name.
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, @"HKEY_LOCAL_MACHINE\{0}\{1}",
				@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI",
				context);
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.ReadViewerState"/>.
		/// </summary>
		string IRemoteAccessSettings.ReadViewerState(DeploymentContext context)
		{
			using (new RVTrace(myTraceDomain, "ReadViewerState"))
			{
				// Same subkey layout, but under HKEY_CURRENT_USER, so each user keeps a viewer
				// state per context; null when nothing has been saved.
				return Microsoft.Win32.Registry.GetValue(
					string.Format(CultureInfo.InvariantCulture, @"HKEY_CURRENT_USER\{0}\{1}",
						@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI",
						context),
					RemoteAccessConstants.RegStorageViewerState, null) as string;
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.SaveViewerState"/>.
		/// </summary>
		void IRemoteAccessSettings.SaveViewerState(DeploymentContext context, string state)
		{
			using (new RVTrace(myTraceDomain, "SaveViewerState"))
			{
				// Registry.SetValue creates the key if it is missing and stores the string as a
				// string value.
				Microsoft.Win32.Registry.SetValue(
					string.Format(CultureInfo.InvariantCulture, @"HKEY_CURRENT_USER\{0}\{1}",
						@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI",
						context), RemoteAccessConstants.RegStorageViewerState, state);
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetLicenseExtensionPath"/>.
		/// </summary>
		string IRemoteAccessSettings.GetLicenseExtensionPath()
		{
			using (RVTrace trace = new RVTrace(myTraceDomain, "GetLicenseExtensionPath"))
			{
				// A null or blank path from LicenseHandling falls back to the wildcard pattern
				// below.
				string path = LicenseHandling.RetrieveLicenseExtensionPath();
				trace.Info("license path from config read '{0}'", RVTrace.SafeRef(path));
				if (!string.IsNullOrWhiteSpace(path))
					return path;
				// The fallback is returned unexpanded, with %MED_BIN% and the wildcards left for
				// the caller to resolve.
				return @"%MED_BIN%\*ExpertI*Extension*.dll";
			}
		}

		/// <summary>
		/// See <see cref="IRemoteAccessSettings.GetTimeoutValue"/>.
		/// </summary>
		TimeSpan IRemoteAccessSettings.GetTimeoutValue(string keyName)
		{
			using (new RVTrace(myTraceDomain, "GetTimeoutValue"))
			{
				// Timeouts are always read from the Integrated context, whatever context the
				// caller works in.
				string result = Microsoft.Win32.Registry.GetValue(
					string.Format(System.Globalization.CultureInfo.InvariantCulture, @"HKEY_LOCAL_MACHINE\{0}\{1}",
						@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI", DeploymentContext.Integrated), keyName, null) as string;
				TimeSpan time;
				// Parsed in the invariant TimeSpan format, so "00:00:30" gives 30 seconds; a
				// missing or unparsable value gives TimeSpan.Zero.
				if (!string.IsNullOrWhiteSpace(result) && TimeSpan.TryParse(result, CultureInfo.InvariantCulture, out time))
					return time;
				return TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Install path to VncServer and port number in registry.
		/// </summary>
		/// <param name="vncServer">Path to VncServer.</param>
		/// <param name="vncViewer">Path to VncViewer.</param>
		/// <param name="portNumber">Port number for VncServer.</param>
		public static void InstallServerHook(string vncServer, string vncViewer, string portNumber)
		{
			using (new RVTrace(myTraceDomain, "InstallServerHook"))
			{
				// Installation only targets the Integrated context; Standalone keys are left
				// untouched.
				DeploymentContext deploymentContext = DeploymentContext.Integrated;
				// Paths are translated before storing, so with MED_BIN unset they are stored as
				// absolute paths under the installing process's base directory.
				Microsoft.Win32.Registry.SetValue(
					BuildBinaryPath(deploymentContext), "VncServer", TranslateEnvironments(vncServer));
				Microsoft.Win32.Registry.SetValue(
					BuildBinaryPath(deploymentContext), "VncViewer", TranslateEnvironments(vncViewer));
				Microsoft.Win32.Registry.SetValue(
					BuildBinaryPath(deploymentContext), "VncViewerIniFile", TranslateEnvironments("%MED_BIN%\\Services\\RemoteAccess\\ixroza.RemoteAccess.ExpertI.Viewer.ini"));
				Microsoft.Win32.Registry.SetValue(
					BuildBinaryPath(deploymentContext), "RemoteAccessViewer", TranslateEnvironments("%MED_BIN%\\ixroza.RemoteAccess.ExpertI.Viewer.exe"));
				// The version values are fixed text; GetDiagnostics only lists the Integrated
				// section once ViewerVersion exists.
				Microsoft.Win32.Registry.SetValue(
					BuildBinaryPath(deploymentContext), "ViewerVersion", "2.1.1.0");
				Microsoft.Win32.Registry.SetValue(
					BuildBinaryPath(deploymentContext), "ServerVersion", "2.1.1.0");
				// A blank port skips the write and leaves any earlier port value in place.
				if (!string.IsNullOrWhiteSpace(portNumber))
				{
					Microsoft.Win32.Registry.SetValue(
						BuildBinaryPath(deploymentContext), "VncServerPort", portNumber);
				}
				// The license extension path comes from an environment variable and is passed on
				// without checks, so it may be null.
				InstallLicenseExtensionPath(Environment.GetEnvironmentVariable("REMOTE_ACCESS_EXPERTI_LICENSE_EXTENSION_PATH"));
			}
		}

		/// <summary>
		/// Install given license extension path.
		/// </summary>
		/// <param name="licenseExtensionPath">Path to license extension.</param>
		internal static void InstallLicenseExtensionPath(string licenseExtensionPath)
		{
			using (new RVTrace(myTraceDomain, "InstallLicenseExtensionPath"))
			{
				LicenseHandling.StoreLicenseExtensionPath(licenseExtensionPath);
			}
		}

		/// <summary>
		/// Remove registry settings.
		/// </summary>
		public static void UninstallServerHook()
		{
			// The Integrated key must have no child keys, since DeleteSubKey refuses to delete a
			// key that has subkeys; passing false makes a missing key a no-op.
			using (new RVTrace(myTraceDomain, "UninstallServerHook"))
			{
				// uninstall as integrated clinical app
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI\" + DeploymentContext.Integrated, false);
				// The parent key is removed only when no subkeys remain, so for example a
				// remaining Standalone subkey keeps it.
				using (RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI"))
				{
					if (subKey != null)
					{
						if (subKey.SubKeyCount == 0)
						{
							Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI", false);
						}
						subKey.Close();
					}
				}

				// uninstall as integrated clinical app for given user
				Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI\" + DeploymentContext.Integrated, false);
				// Same cleanup for the current user's key, which holds the viewer state.
				using (RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI"))
				{
					if (subKey != null)
					{
						if (subKey.SubKeyCount == 0)
						{
							Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(@"Software\Siemens\ixroza\ixroza.RemoteAccess.ExpertI", false);
						}
						subKey.Close();
					}
				}

				// unregister the license plugins
				LicenseHandling.RemoveLicenseExtensionPathFile();
			}
		}

#pragma warning disable 618

		/// <summary>
		/// Built only from the process environment, with no directory lookup: domain CORP and user
		/// jdoe give CORP\jdoe.
		/// </summary>
		internal static string DetermineUser()
		{
			return Environment.UserDomainName + @"\" + Environment.UserName;
		}

		internal static string DetermineUserExtendedName()
		{
			using (RVTrace trace = new RVTrace(myTraceDomain, "DetermineUser"))
			{
				string userIdentity = RemoteAccessSettings.DetermineUser();
				try
				{
					// The directory lookup behind UserPrincipal.Current can throw, for example
					// when no directory is reachable; the failure is traced and the plain identity
					// is kept.
					string userDisplayName = UserPrincipal.Current.DisplayName; // get FriendlyName from active directory
					if (!string.IsNullOrEmpty(userDisplayName))
					{
						// For example, CORP\jdoe with the display name "Display Name" becomes
						// "CORP\jdoe (Display Name)"; an empty display name leaves the identity
						// unchanged.
						userIdentity += string.Format(CultureInfo.InvariantCulture, " ({0})", userDisplayName);
					}
				}
				catch (Exception ex)
				{
					trace.Error("try to get user's display name failed, {0}", ex);
				}
				return userIdentity;
			}
		}

#pragma warning restore 618

		/// <summary>
		/// Loads the appSettings values from the given config file. A relative path is resolved against the
		/// base directory of the application. When no such file is found, an empty collection is returned.
		/// </summary>
		/// <param name="configFile">The file name containing config settings, either fully qualified file name
		/// or a file relative to the base directory of the application.</param>
		internal static NameValueCollection ReadConfigValuesFromFile(string configFile)
		{
			using (RVTrace trace = new RVTrace(myTraceDomain, "ReadConfigValuesFromFile"))
			{
				trace.Info("read config values from '{0}'", RVTrace.SafeRef(configFile));

				// The null check comes after the trace call, which is why SafeRef is used there.
				if (configFile == null)
					throw new ArgumentNullException("configFile");

				// Load values from file for development proposes
				NameValueCollection values = new NameValueCollection();
				// Placeholders are expanded before the rooted check, so "%MED_BIN%\app.config"
				// with MED_BIN unset is already absolute and is not combined again.
				configFile = RemoteAccessSettings.TranslateEnvironments(configFile);
				if (!Path.IsPathRooted(configFile))
				{
					// Relative paths are resolved against the application base directory, not the
					// current working directory.
					configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile); 
				}

				if (File.Exists(configFile))
				{
					trace.Info("file exist, reading values from '{0}'", configFile);

					XmlDocument doc = new XmlDocument();
					// A null XmlResolver stops the document from loading external DTDs or
					// entities.
					doc.XmlResolver = null;
					doc.Load(configFile);
					// Only /configuration/appSettings/add elements are read, and each needs key
					// and value attributes. Duplicate keys accumulate in the NameValueCollection,
					// whose indexer returns their values joined by commas.
					foreach (XmlNode node in doc.DocumentElement.SelectNodes("/configuration/appSettings/add"))
					{
						values.Add(node.Attributes["key"].Value, node.Attributes["value"].Value);
					}
					return values;
				}
				else
				{
					// A missing file is not an error; the caller gets an empty collection.
					trace.Info("file '{0}' does not exist, no values read", configFile);
					return values;
				}
			}
		}

		/// <summary>
		/// Writes one Registry element to an already open writer: connection settings, license
		/// path, then one child per deployment context that has a ViewerVersion value, with missing
		/// values shown as "(null)". Values are read through
		/// ExpertIProxyFactory.RemoteAccessSettings rather than through this instance.
		/// </summary>
		internal static void GetDiagnostics(XmlTextWriter tw)
		{
			tw.WriteStartElement("Registry");

			// shared settings
			tw.WriteStartElement("ConnectionSettings");
			tw.WriteAttributeString("Path", BuildConfigSettingsPath() ?? "(null)");
			// The raw file text becomes element content, which the writer escapes.
			tw.WriteString(ExpertIProxyFactory.RemoteAccessSettings.GetConnectionSettings() ?? "(null)");
			tw.WriteEndElement();
			tw.WriteElementString("LicenseExtensionPath",
				ExpertIProxyFactory.RemoteAccessSettings.GetLicenseExtensionPath() ?? "(null)");

			// in clinical context there are only the integrated settings, so look them up without influence of current context
			string viewerVersion = ExpertIProxyFactory.RemoteAccessSettings.GetViewerVersion(DeploymentContext.Integrated);
			// A stored ViewerVersion is taken as the sign that this context is installed.
			if (!string.IsNullOrEmpty(viewerVersion))
			{
				tw.WriteStartElement(DeploymentContext.Integrated.ToString());
				tw.WriteElementString("ViewerVersion", viewerVersion);
				tw.WriteElementString("ServerVersion",
					ExpertIProxyFactory.RemoteAccessSettings.GetServerVersion(DeploymentContext.Integrated));
				tw.WriteElementString("VncServer",
					ExpertIProxyFactory.RemoteAccessSettings.GetVncServerPath(DeploymentContext.Integrated) ?? "(null)");
				tw.WriteElementString("RemoteAccessViewer",
					ExpertIProxyFactory.RemoteAccessSettings.GetRemoteAccessViewerPath(DeploymentContext.Integrated) ?? "(null)");
				tw.WriteElementString("VncViewer",
					ExpertIProxyFactory.RemoteAccessSettings.GetVncViewerPath(DeploymentContext.Integrated) ?? "(null)");
				tw.WriteElementString("VncViewerIniFile",
					ExpertIProxyFactory.RemoteAccessSettings.GetVncViewerIniFilePath(DeploymentContext.Integrated) ?? "(null)");
				tw.WriteElementString("ViewerState",
					ExpertIProxyFactory.RemoteAccessSettings.ReadViewerState(DeploymentContext.Integrated) ?? "(null)");
				tw.WriteElementString("VncServerPort",
					ExpertIProxyFactory.RemoteAccessSettings.GetVncServerPort(DeploymentContext.Integrated).ToString() ?? "(null)");
				tw.WriteElementString("LicenseExtensionPath",
					ExpertIProxyFactory.RemoteAccessSettings.GetLicenseExtensionPath() ?? "(null)");
				tw.WriteEndElement();
			}

			// also create list of standalone settings of the user
			viewerVersion = ExpertIProxyFactory.RemoteAccessSettings.GetViewerVersion(DeploymentContext.Standalone);
			// The Standalone section lists fewer values: no ServerVersion, VncServer or
			// LicenseExtensionPath.
			if (!string.IsNullOrEmpty(viewerVersion))
			{
				tw.WriteStartElement(DeploymentContext.Standalone.ToString());
				tw.WriteElementString("ViewerVersion", viewerVersion);
				tw.WriteElementString("RemoteAccessViewer",
					ExpertIProxyFactory.RemoteAccessSettings.GetRemoteAccessViewerPath(DeploymentContext.Standalone) ?? "(null)");
				tw.WriteElementString("VncViewer",
					ExpertIProxyFactory.RemoteAccessSettings.GetVncViewerPath(DeploymentContext.Standalone) ?? "(null)");
				tw.WriteElementString("VncViewerIniFile",
					ExpertIProxyFactory.RemoteAccessSettings.GetVncViewerIniFilePath(DeploymentContext.Standalone) ?? "(null)");
				tw.WriteElementString("ViewerState",
					ExpertIProxyFactory.RemoteAccessSettings.ReadViewerState(DeploymentContext.Standalone) ?? "(null)");
				tw.WriteElementString("VncServerPort",
					ExpertIProxyFactory.RemoteAccessSettings.GetVncServerPort(DeploymentContext.Standalone).ToString() ?? "(null)");
				tw.WriteEndElement();
			}

			// Closes the Registry element; each WriteStartElement above must stay paired with its
			// WriteEndElement.
			tw.WriteEndElement();
		}

		/// <summary>
		/// Creates the type named in an XML file whose root EXPERTI_EXTENSION carries ASSEMBLY, the
		/// name passed to Assembly.Load, and TYPE, a type name in that assembly. The type is built
		/// by its parameterless constructor and cast to T; a missing file gives default(T), which
		/// is null for reference types.
		/// </summary>
		internal static T LoadExtension<T>(string extensionConfigFilePath)
		{
			string path = TranslateEnvironments(extensionConfigFilePath);
			if (File.Exists(path))
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(path);
				return (T)Activator.CreateInstance(Assembly
					.Load(doc.DocumentElement.SelectSingleNode("/EXPERTI_EXTENSION").Attributes["ASSEMBLY"].Value)
					.GetType(doc.DocumentElement.SelectSingleNode("/EXPERTI_EXTENSION").Attributes["TYPE"].Value));
			}
			return default(T);
		}

		/// <summary>
		/// %MED_CONFIG% and %MED_BIN% are only replaced by the base directory when their
		/// environment variables are unset; otherwise ExpandEnvironmentVariables fills them in.
		/// $LOCALPROGRAMDATA$ is always replaced, and path must not be null.
		/// </summary>
		internal static string TranslateEnvironments(string path)
		{
			if (path.Contains("%MED_CONFIG%") && Environment.GetEnvironmentVariable("MED_CONFIG") == null)
			{
				// TrimEnd drops the trailing separator, so "%MED_CONFIG%\x" with base "C:\App\"
				// becomes "C:\App\x" without a doubled separator.
				path = path.Replace("%MED_CONFIG%", AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			}
			if (path.Contains("%MED_BIN%") && Environment.GetEnvironmentVariable("MED_BIN") == null)
			{
				path = path.Replace("%MED_BIN%", AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			}
			if (path.Contains("$LOCALPROGRAMDATA$"))
			{
				path = path.Replace("$LOCALPROGRAMDATA$", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
			}
			// Expansion runs last, so any remaining %VAR% references are resolved from the
			// environment, and unknown ones stay literal.
			return Environment.ExpandEnvironmentVariables(path);
		}

		/// <summary>
		/// Creates the storage for UI text resources to display as tooltips in remote access viewer.
		/// </summary>
		/// <returns>The resource manager for the tooltip texts.</returns>
		internal static ResourceManager CreateTooltipResourceManager()
		{
			using (new RVTrace(myTraceDomain, "CreateTooltipResourceManager"))
			{
				// Resources are looked up by base name in the assembly that defines the Resources
				// type; the ResourceManager picks the culture at each lookup.
				return new ResourceManager("ixroza.RemoteAccess.ExpertI.TooltipResources", typeof(Resources).Assembly);
			}
		}
	}
}
