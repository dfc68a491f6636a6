/*
 * Decides whether remote access is licensed by asking license-check plug-ins, which MEF discovers
 * from a semicolon-separated list of directory-and-pattern entries, and folding their answers into
 * one LicenseResult. The plug-ins are composed lazily on the first check and kept under one lock,
 * together with the catalogs and containers that produced them, until ClearExtensions or Dispose
 * releases them. Static methods separately store, read and delete that plug-in path in a file
 * whose location is resolved through the MED_* environment variables.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Security.Permissions;

namespace ixroza.RemoteAccess.ExpertI
{
	internal class LicenseHandling : IDisposable
	{

        #region Private data
        /// <summary>
        /// These are the two messages CheckLicense logs when the combined result is NoLicense or
        /// LicenseExpired.
        /// </summary>
        internal const string LOGMESSAGE_NOLICENSE = "Expert-i - no remote access possible because license is not available";
        internal const string LOGMESSAGE_LICENSEEXPIRED = "Expert-i - no remote access possible because license is expired";

        static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(LicenseHandling));

		/// <summary>
		/// Set once loading has run, even when the path was blank or named no existing directory,
		/// and never reset. Later calls therefore reuse what was loaded first, and after
		/// ClearExtensions they get an empty list.
		/// </summary>
		private bool myExtensionsLoaded;

		/// <summary>
		/// Filled when ComposeParts(this) runs in EnsureExtensionsAreLoaded; cleared only under
		/// myLock.
		/// </summary>
		[ImportMany(typeof(IExpertILicenseExtension))]
		private readonly List<IExpertILicenseExtension> myExtensions = new List<IExpertILicenseExtension>();

		/// <summary>
		/// Kept so ClearExtensions can dispose them; each container is built over the catalog added
		/// in the same step.
		/// </summary>
		private readonly List<DirectoryCatalog> myCatalogs = new List<DirectoryCatalog>();
		private readonly List<CompositionContainer> myCompositionContainers = new List<CompositionContainer>();

		private readonly Object myLock = new Object();
        
		#endregion

		#region Construction
        internal LicenseHandling()
        {
            using (new RVTrace(myTraceDomain, "LicenseHandling"))
            {
            }
        }
		#endregion

        internal LicenseResult CheckGeneralLicense()
        {
            using (new RVTrace(myTraceDomain, "CheckGeneralLicense"))
            {
                return CheckLicense(LicenseType.General);
            }
        }

        internal LicenseResult CheckUnattendedLoginLicense()
        {
            using (new RVTrace(myTraceDomain, "CheckUnattendedLoginLicense"))
            {
                return CheckLicense(LicenseType.UnattendedLogin);
            }
        }

        /// <summary>
        /// Precedence: an exception from any plug-in gives NoLicense at once, and the remaining
        /// plug-ins are not asked. Otherwise any NoLicense wins, then any LicenseExpired, then the
        /// first answer other than Unsupported, in plug-in order. For example [Unsupported,
        /// LicenseAvailable] gives LicenseAvailable and [LicenseAvailable, LicenseExpired] gives
        /// LicenseExpired. Exceptions thrown while loading the plug-ins are not caught here.
        /// </summary>
        private LicenseResult CheckLicense(LicenseType licenseType)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "CheckLicense"))
            {
                string path = ExpertIProxyFactory.RemoteAccessSettings.GetLicenseExtensionPath();
                // The setting doubles as a switch, and neither value loads a plug-in. "-" exempts
                // only the general license, giving LicenseNotRequired for it and LicenseAvailable
                // for any other type; "+" gives LicenseAvailable for every type.
                if (path == "-")
                {
                    trace.Info("system does not require a general Expert-i license");
                    return (licenseType == LicenseType.General) ? LicenseResult.LicenseNotRequired : LicenseResult.LicenseAvailable;
                }
                else if (path == "+")
                {
                    trace.Info("system does not require any Expert-i license");
                    return LicenseResult.LicenseAvailable;
                }

                // The path matters only on the first load; later calls get the plug-ins composed
                // then, even if the setting has changed.
                var extensions = EnsureExtensionsAreLoaded(path);

                List<LicenseResult> licenseStates = new List<LicenseResult>();

                foreach (var extension in extensions)
                {
                    string name = extension.GetType().FullName;
                    trace.Info("calling to IExpertILicenseExtension extension {0} for license type {1}", name, licenseType);
                    try
                    {
                        LicenseResult licenseState = extension.CheckExpertILicense(licenseType);
                        OnInfoMessage("License extension {0} returned '{1}' for license type {2}", name, licenseState, licenseType);
                        licenseStates.Add(licenseState);
                    }
                    catch (Exception ex)
                    {
                        OnErrorMessage(ex, "Calling extension {0}.CheckExpertILicense({1}) failed, {2}", name, licenseType, ex);
                        return LicenseResult.NoLicense;
                    }
                }

                if (licenseStates.Any(r => r == LicenseResult.NoLicense))
                {
                    OnLogInfo(LOGMESSAGE_NOLICENSE);
                    return LicenseResult.NoLicense;
                }

                if (licenseStates.Any(r => r == LicenseResult.LicenseExpired))
                {
                    OnLogInfo(LOGMESSAGE_LICENSEEXPIRED);
                    return LicenseResult.LicenseExpired;
                }

                // Reached only when no plug-in answered NoLicense or LicenseExpired, so this
                // passes on the first remaining answer, such as LicenseAvailable.
                if (licenseStates.Where(r => r != LicenseResult.Unsupported).Any())
                {
                    return licenseStates.Where(r => r != LicenseResult.Unsupported).First();
                }

                // Ask the configuration if this is an installed SMAP or a tmp one
                string Value = Environment.GetEnvironmentVariable("IKM.AT.IsInstalledMachine");
                bool IsInstalledMachine;

                // Reached when there are no plug-ins or all of them answered Unsupported. Only a
                // value that Boolean.TryParse reads as false, such as "false" in any letter case,
                // grants the license. A missing, blank, unparsable or true value falls through to
                // NoLicense.
                if (!(string.IsNullOrWhiteSpace(Value)) && Boolean.TryParse(Value, out IsInstalledMachine))
                {
                    if (IsInstalledMachine == false)
                    {
                        return LicenseResult.LicenseAvailable;
                    }
                }

                OnLogInfo(LOGMESSAGE_NOLICENSE);

                return LicenseResult.NoLicense;
            }
        }

		/// <summary>
		/// Loads once under myLock and returns a copy, so callers iterate without holding the lock
		/// while ClearExtensions may empty the original. If composing throws, the flag stays false
		/// and the next call retries, keeping the catalogs and containers added before the failure.
		/// </summary>
		private List<IExpertILicenseExtension> EnsureExtensionsAreLoaded(string extensionPath)
		{
            using (RVTrace trace = new RVTrace(myTraceDomain, "EnsureExtensionsAreLoaded"))
            {
                lock (myLock)
                {
                    if (!myExtensionsLoaded)
                    {
                        if (!string.IsNullOrWhiteSpace(extensionPath))
                        {
                            // Each entry is a directory plus a file search pattern. For example
                            // "C:\ext\*.License.dll" gives directory "C:\ext" and pattern
                            // "*.License.dll". Entries with invalid path characters are skipped,
                            // as are entries whose directory does not exist.
                            foreach (string subPath in extensionPath.Split(";".ToArray(), StringSplitOptions.RemoveEmptyEntries))
                            {
                                char[] invalidChars = Path.GetInvalidPathChars();

                                if (subPath.Any(c => invalidChars.Contains(c)))
                                {
                                    continue;
                                }

                                string dir = RemoteAccessSettings.TranslateEnvironments(Path.GetDirectoryName(subPath));

                                if (Directory.Exists(dir))
                                {
                                    var catalog = new DirectoryCatalog(dir, Path.GetFileName(subPath));
                                    myCatalogs.Add(catalog);
                                    var compositionContainer = new CompositionContainer(catalog);
                                    compositionContainer.ComposeParts(this);
                                    myCompositionContainers.Add(compositionContainer);
                                }
                            }
                            string logMessage = string.Format("found {0} license extensions, {1}", myExtensions.Count, string.Join(" ", myExtensions.Select(e => e.GetType().FullName)));
                            trace.Info(logMessage);
                            OnInfoMessage(logMessage);
                        }
                        myExtensionsLoaded = true;
                    }
                    return new List<IExpertILicenseExtension>(myExtensions);
                }
            }
		}

        internal virtual void OnInfoMessage(string format, params object[] args)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "OnInfoMessage"))
            {
                trace.Info(format, args);
            }
        }

        internal virtual void OnErrorMessage(Exception ex, string format, params object[] args)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "OnErrorMessage"))
            {
                string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);
                trace.Error("{0}, {1}", msg, ex);
            }
        }

        internal virtual void OnLogInfo(string message)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "OnLogInfo"))
            {
                trace.Info(message);
            }
        }
        #region helpers for testFramework
        internal IEnumerable<string> GetExtensionNames()
        {
            lock (myLock)
            {
                return myExtensions.Select(e => e.GetType().FullName);
            }
        }
        #endregion

        /// <summary>
        /// Tries each placeholder in turn. %MED_BIN% is expanded when MED_BIN names an existing
        /// directory. For %MED_CONFIG%, the first of MED_BIN_CLIENT, MED_BIN_SERVER and MED_CONFIG
        /// that names an existing directory is used. Otherwise the path comes back unchanged. For
        /// example, with MED_BIN_CLIENT set to an existing C:\client, the license path file becomes
        /// C:\client\Services\RemoteAccess\...LicenseExtensionPath.dat.
        /// </summary>
        private static string GetMedBinPathForLicensing(string path)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "GetMedBinPathForLicensing"))
            {
                trace.Info("going to resolve '{0}'", RVTrace.SafeRef(path));

                if (path.Contains("%MED_BIN%"))
                {
                    string value = Environment.GetEnvironmentVariable("MED_BIN");
                    if (!string.IsNullOrWhiteSpace(value) && Directory.Exists(value))
                    {
                        // ExpandEnvironmentVariables expands every %NAME% in the path, not only
                        // %MED_BIN%, and leaves unknown names as they are.
                        string ret = Environment.ExpandEnvironmentVariables(path);
                        trace.Info("using MED_BIN to expand '{0}' to '{1}'", path, ret);
                        return ret;
                    }
                }
                if (path.Contains("%MED_CONFIG%"))
                {
                    string value = Environment.GetEnvironmentVariable("MED_BIN_CLIENT");
                    if (!string.IsNullOrWhiteSpace(value) && Directory.Exists(value))
                    {
                        // %MED_CONFIG% is renamed in the text first, so expansion puts
                        // MED_BIN_CLIENT's value in its place.
                        string ret = Environment.ExpandEnvironmentVariables(path.Replace("%MED_CONFIG%", "%MED_BIN_CLIENT%"));
                        trace.Info("using MED_BIN_CLIENT to expand '{0}' to '{1}'", path, ret);
                        return ret;
                    }

                    value = Environment.GetEnvironmentVariable("MED_BIN_SERVER");
                    if (!string.IsNullOrWhiteSpace(value) && Directory.Exists(value))
                    {
                        string ret = Environment.ExpandEnvironmentVariables(path.Replace("%MED_CONFIG%", "%MED_BIN_SERVER%"));
                        trace.Info("using MED_BIN_SERVER to expand '{0}' to '{1}'", path, ret);
                        return ret;
                    }

                    value = Environment.GetEnvironmentVariable("MED_CONFIG");
                    if (!string.IsNullOrWhiteSpace(value) && Directory.Exists(value))
                    {
                        string ret = Environment.ExpandEnvironmentVariables(path);
                        trace.Info("using MED_CONFIG to expand '{0}' to '{1}'", path, ret);
                        return ret;
                    }
                }
                return path;
            }
        }

        /// <summary>
        /// Any existing file is removed first, so a null or blank path leaves no file behind. A
        /// non-blank path is stored as Base64 of its UTF-8 bytes; for example C:\x becomes
        /// QzpceA==.
        /// </summary>
        internal static void StoreLicenseExtensionPath(string path)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "StoreLicenseExtensionPath"))
            {
                string file = RemoteAccessSettings.TranslateEnvironments(GetMedBinPathForLicensing(RemoteAccessConstants.LicenseExtensionPathFilePath));

                trace.Info("license extension file resolved to '{0}'", RVTrace.SafeRef(file));

                RemoveLicenseExtensionPathFile();

                if (!string.IsNullOrWhiteSpace(path))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(file)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                    }
                    File.WriteAllText(file, Convert.ToBase64String(Encoding.UTF8.GetBytes(path)));

                    // Two allow rules are added to the ACL the file already has: full control for
                    // the built-in Administrators group and read-and-execute for Everyone.
                    FileSecurity sec = File.GetAccessControl(file);

                    sec.AddAccessRule(
                        new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                        FileSystemRights.FullControl,
                        InheritanceFlags.None,
                        PropagationFlags.None,
                        AccessControlType.Allow));

                    sec.AddAccessRule(
                        new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                        FileSystemRights.ReadAndExecute,
                        InheritanceFlags.None,
                        PropagationFlags.None,
                        AccessControlType.Allow));

                    File.SetAccessControl(file, sec);
                }
            }
        }

        internal static string RetrieveLicenseExtensionPath()
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "RetrieveLicenseExtensionPath"))
            {
                // Store, retrieve and remove all resolve the file through the same calls, so they
                // agree on its location as long as the MED_* variables do not change between
                // calls.
                string file = RemoteAccessSettings.TranslateEnvironments(GetMedBinPathForLicensing(RemoteAccessConstants.LicenseExtensionPathFilePath));

                trace.Info("reading license path file {0}", file);
                if (File.Exists(file))
                {
                    // Reverses the Base64 and UTF-8 encoding of StoreLicenseExtensionPath. Content
                    // that is not valid Base64 makes FromBase64String throw FormatException, and
                    // it is not caught.
                    string path = Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(file)));
                    trace.Info("path '{0}'", path);
                    return path;
                }
                return null;
            }
        }

        internal static void RemoveLicenseExtensionPathFile()
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "RemoveLicenseExtensionPathFile"))
            {
                string file = RemoteAccessSettings.TranslateEnvironments(GetMedBinPathForLicensing(RemoteAccessConstants.LicenseExtensionPathFilePath));

                trace.Info("license extension file resolved to '{0}'", RVTrace.SafeRef(file));

                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

        #region Dispose related members
        /// <summary>
        /// The class has no finalizer of its own, and Dispose(false) releases nothing.
        /// </summary>
        public void Dispose()
        {
            using (new RVTrace(myTraceDomain, "Dispose"))
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            using (new RVTrace(myTraceDomain, "Dispose"))
            {
                if (disposing)
                {
                    ClearExtensions();
                }
            }
        }

        /// <summary>
        /// The plug-in list is emptied first, then the containers are disposed before the catalogs
        /// they were built on.
        /// </summary>
        public void ClearExtensions()
        {
            using (new RVTrace(myTraceDomain, "ClearExtensions"))
            {
                lock (myLock)
                {
                    myExtensions.Clear();
                    foreach (var compositionContainer in myCompositionContainers)
                    {
                        compositionContainer.Dispose();
                    }
                    myCompositionContainers.Clear();
                    foreach (var catalog in myCatalogs)
                    {
                        catalog.Dispose();
                    }
                    myCatalogs.Clear();
                }
            }
        }
        #endregion
    }
}
