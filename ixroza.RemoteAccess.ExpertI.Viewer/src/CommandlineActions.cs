/*
 * Static command-line actions let the viewer executable stop or close another running viewer and
 * migrate connection settings after installation. ShutdownViewer and CloseViewer build an event
 * communication object from an event name plus a process ID or resolved server name; if the event
 * already existed they signal it, otherwise they report through exit code 2 that no viewer is
 * running. PostInstall reads an INI connection file through ParseClassicIxrozaConnectionSettings,
 * merges the result with the settings already stored, saves the list and returns 0, 1 or 3. Every
 * action writes progress to one trace domain shared by the class.
 */
namespace ixroza.RemoteAccess.ExpertI.Viewer
{
   using System;
   using System.Linq;
   using System.Collections.Generic;
   using System.Diagnostics;
   using ixroza.RemoteAccess.ExpertI.Internal.Connect;
   using ixroza.RemoteAccess.ExpertI.Internal.Security;
   using System.IO;

   /// <summary>
   /// Collection of static functions for remote viewer to act as post install helper
   /// </summary>
   internal class CommandlineActions
   {
      /// <summary>
      /// One trace domain for the whole class; each method opens its own RVTrace scope on it, so
      /// all log lines share this source.
      /// </summary>
      private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof (CommandlineActions));

      /// <summary>
      /// Triggers a controlled shutdown of a running remote viewer instance
      /// </summary>
      /// <param name="processID">Process ID of the running remote viewer instance</param>
      internal static void ShutdownViewer(int processID)
      {
         using (RVTrace trace = new RVTrace(myTraceDomain, "ShutdownViewer"))
         {
            using (RemoteViewerEventCommunication eventComm = new RemoteViewerEventCommunication("RemoteViewerShutdownEventName", processID, false))
            {
               // The trace treats a newly created event as a sign that no viewer with this PID is
               // running, so there is nobody to signal; exit code 2 reports this to the caller and
               // nothing else runs.
               if (eventComm.IsCreatedNew())
               {
                  trace.Info("remote viewer with pid {0} seems not to be running, no shutdown signal triggered", processID);
                  Environment.ExitCode = 2;
                  return;
               }

               if (eventComm.IsValid())
               { 
                  try
                  {
                     // The process handle is taken before signalling so the wait and kill below
                     // can act on it; GetProcessById throws ArgumentException when no process has
                     // this ID, which lands in the first catch with exit code 2.
                     using (Process p = Process.GetProcessById(processID))
                     {
                        eventComm.Signal();
                        trace.Info("remote viewer shutdown signaled");
                        // The same configured timeout bounds both the graceful wait and the wait
                        // after Kill, so the worst case is twice this value, e.g. 5000 ms gives up
                        // to 10 s.
                        int timeout = (int)RemoteViewerMainForm.GetAppConfigValue<int>("ControlledShutdownVncViewerTimeoutMs");
                        trace.Info("waiting {0} ms for remote viewer to exit", timeout);

                        if (!p.WaitForExit(timeout))
                        {
                           trace.Info("remote viewer PID {0} not exited in time, kill it...", processID);
                           // A viewer that ignores the signal past the timeout is forcibly
                           // terminated, and the exit code is left unchanged in that case.
                           p.Kill();
                           p.WaitForExit(timeout);
                        }

                        trace.Info("Remote viewer exited = {0}", processID, p.HasExited);
                     }

                     return;
                  }
                  catch (ArgumentException ex)
                  {
                     trace.Error("remote viewer with pid {0} not running, {1}", processID, ex);
                     Environment.ExitCode = 2;
                  }
                  catch (InvalidOperationException ex)
                  {
                     // Process operations such as Kill can throw InvalidOperationException when
                     // the process has already exited; this is reported the same way as a missing
                     // PID.
                     trace.Error("remote viewer with pid {0} not running, {1}", processID, ex);
                     Environment.ExitCode = 2;
                  }
               }
               else
               {
                  // An event that exists but is not valid leaves Environment.ExitCode untouched,
                  // so the caller sees no failure code here.
                  trace.Info("shutdown signal event is not valid", processID);
               }
            }
         }
      }

      /// <summary>
      /// Asks the viewer for serverName to close by signalling the close event named for the
      /// resolved server; unlike ShutdownViewer it neither waits for the viewer to exit nor kills
      /// it.
      /// </summary>
      internal static void CloseViewer(string serverName)
      {
         using (RVTrace trace = new RVTrace(myTraceDomain, "CloseViewer"))
         {
            trace.Info("Closing remote viewer instance for server '{0}' ", serverName);
            // A standalone ConnectionInfo is used only to resolve serverName; the resolved form,
            // not the raw argument, identifies the close event.
            ConnectionInfo connInfo = new ConnectionInfo(DeploymentContext.Standalone);
            connInfo.Server = serverName;

            //  trigger close event for the resolved server
            using (RemoteViewerEventCommunication eventComm = new RemoteViewerEventCommunication("RemoteViewerCloseEventName", connInfo.ServerResolved, false))
            {
               // As in ShutdownViewer, a freshly created event means no viewer is listening,
               // giving exit code 2; an event that exists but is not valid is skipped silently.
               if (eventComm.IsCreatedNew())
               {
                  trace.Info("remote viewer for server '{0}' seems not to be running, no close signal triggered", serverName);
                  Environment.ExitCode = 2;
                  return;
               }

               if (eventComm.IsValid())
               {
                  eventComm.Signal();
               }
            }
         }
      }

      /// <summary>
      /// Implementation of post install check of classic remote access, should be called by winconfig with an administrator context
      /// </summary>
      /// <param name="postInstallOption">Supported values: "Standalone" and "File"</param>
      /// <param name="argumentsOption">Additional parameters, must be evaluated depending on postInstallOption</param>
      /// <returns>Exit code for winconfig installer, 0 ok, not equal 0 => problems</returns>
      internal static int PostInstall(string postInstallOption, string argumentsOption)
      {
         using (RVTrace trace = new RVTrace(myTraceDomain, "PostInstall"))
         {
            // The value 3 survives only when the option is neither Standalone nor File, or when
            // File comes with a blank argument; the branches below set 0 or 1.
            int returnCode = 3; // inital unknown / unexpected error
            trace.Info("Command line '{0}'",  Environment.CommandLine);

            // Standalone migrates the INI file only into an empty store, so running it twice does
            // not duplicate entries; any exception in this branch becomes return code 1.
            if (string.Compare(postInstallOption, "Standalone", StringComparison.OrdinalIgnoreCase) == 0)
            {
               // optional content argument "IXROZA_REMOTEACCESS_CONNECTIONSETTINGS: user local"
               try
               {
                  // for standalone it may be passed inside a standard environment variable
                  if (argumentsOption != null && argumentsOption.StartsWith("IXROZA_REMOTEACCESS_CONNECTIONSETTINGS:", StringComparison.OrdinalIgnoreCase))
                  {
                     // Only the text after the first colon becomes the variable value; for example
                     // "IXROZA_REMOTEACCESS_CONNECTIONSETTINGS: user local" sets it to " user
                     // local", with the leading space kept.
                     Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTINGS", argumentsOption.Substring(argumentsOption.IndexOf(':') + 1));
                  }

                  // read the possible connection file 
                  string connSettIniFile = "$COMMONPROGRAMDATA$\\Siemens_Healthcare\\Expert_i\\Expert_iConnections.ini".Replace("$COMMONPROGRAMDATA$", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                  // The placeholder is replaced by the machine-wide common application data
                  // folder, so the INI file is looked up for all users rather than per user.
                  trace.Info("checking for ini file '{0}'", connSettIniFile);

                  if (File.Exists(connSettIniFile))
                  {
                     // ToList materialises the stored settings so the classic ones can be appended
                     // in place and counted repeatedly.
                     List<ConnectionSetting> connSett = ConnectionSetting.ReadConnectionSettings().ToList();

                     if (connSett.Count() == 0)
                     {
                        //  not yet migrated connection settings, so try
                        connSett.AddRange(ParseClassicIxrozaConnectionSettings(connSettIniFile));

                        // Nothing is saved when the INI file yields no complete section, so the
                        // store stays empty.
                        if (connSett.Count() > 0)
                        {
                           trace.Info("found {0} classic ixroza connection settings found, store in new storage", connSett.Count());
                           ConnectionSetting.SaveConnectionSettings(connSett);
                        }
                     }
                     else
                     {
                        trace.Info("already {0} connection settings found, do not take over data from ini file", connSett.Count());
                     }
                  }
                  else
                  {
                     trace.Info("no ini file found, nothing to do");
                  }

                  // This is also reached when no INI file exists, which counts as success.
                  returnCode = 0;
               }
               catch (Exception ex)
               {
                  trace.Error("PostInstall action failed, {0}", ex);
                  returnCode = 1;
               }
            }
            else if (string.Compare(postInstallOption, "File", StringComparison.OrdinalIgnoreCase) == 0 && !string.IsNullOrWhiteSpace(argumentsOption))
            {
               // handle the classic post install / settings related actions 
               string settingsFile = RemoteAccessSettings.TranslateEnvironments(argumentsOption).Trim();
               trace.Info("Read classic connection settings from file '{0}'", settingsFile);

               // Unlike Standalone, this branch appends the file's settings to whatever is already
               // stored, with no duplicate check, and has no try/catch, so a read or save failure
               // propagates out of PostInstall instead of returning 1; a missing file still
               // returns 0.
               if (File.Exists(settingsFile))
               {
                  List<ConnectionSetting> connSett = ConnectionSetting.ReadConnectionSettings().ToList();
                  // The parser returns a concrete list, so the repeated Count calls below do not
                  // re-read the file.
                  IEnumerable<ConnectionSetting> classicIxrozaSett = ParseClassicIxrozaConnectionSettings(settingsFile);
                  trace.Info("found {0} classic ixroza connection settings found", classicIxrozaSett.Count());

                  if (classicIxrozaSett.Count() > 0)
                  {
                     connSett.AddRange(classicIxrozaSett);
                     ConnectionSetting.SaveConnectionSettings(connSett);
                  }
               }
               returnCode = 0;
            }

            trace.Info("returning {0}", returnCode);
            return returnCode;
         }
      }

      /// <summary>
      /// Internal function to read classic ini files and convert the known classic ixroza connection settings to the new format out of a provided file
      /// </summary>
      /// <param name="connSettIniFile">INI file to read</param>
      /// <returns>List of ConnectionSettings objects successfully read from connSettIniFile</returns>
      internal static IEnumerable<ConnectionSetting> ParseClassicIxrozaConnectionSettings(string connSettIniFile)
      {
         using (RVTrace trace = new RVTrace(myTraceDomain, "PostInstall"))
         {
            List<ConnectionSetting> classicIxrozaSett = new List<ConnectionSetting>();
            ConnectionSetting currentConnSett = null;

            // The whole file is read at once; File.ReadAllLines throws if the file cannot be
            // opened.
            List<string> iniFileContent = File.ReadAllLines(connSettIniFile).ToList();
            // A synthetic trailing section header forces the last real section through the store
            // step in the header branch; without it the final connection would never be added.
            iniFileContent.Add("[dummy for parsing]");

            for (int line = 0; line < iniFileContent.Count(); line++)
            {
               // Blank lines are ignored; other lines are matched untrimmed, so leading whitespace
               // makes a line unrecognised, and keys compare case-insensitively.
               if (!string.IsNullOrWhiteSpace(iniFileContent[line]))
               {
                  // A header closes the previous section, which is kept only if both its name and
                  // server are non-empty, then starts a new one with quality High by default; e.g.
                  // a section [Lab] with no further lines is dropped.
                  if (iniFileContent[line].StartsWith("[", StringComparison.OrdinalIgnoreCase) && iniFileContent[line].EndsWith("]", StringComparison.OrdinalIgnoreCase))
                  {
                     // [Hostname], store any valid connection setting and open new one
                     if (currentConnSett != null && !string.IsNullOrWhiteSpace(currentConnSett.Name) && !string.IsNullOrWhiteSpace(currentConnSett.Server))
                     {
                        classicIxrozaSett.Add(currentConnSett);
                     }

                     currentConnSett = new ConnectionSetting(null);
                     // TrimStart and TrimEnd remove every leading '[' and trailing ']', so [[Lab]]
                     // also yields the name Lab.
                     currentConnSett.Name = iniFileContent[line].TrimStart('[').TrimEnd(']');
                     currentConnSett.Server = string.Empty;
                     currentConnSett.Quality = ConnectionSetting.QualityValues.High;
                  }
                  else if (iniFileContent[line].StartsWith("Hostname=", StringComparison.OrdinalIgnoreCase))
                  {
                     // Hostname=203.0.113.10:portnumber, add host entry if current connection setting is valid
                     if (currentConnSett != null)
                     {
                        // The value after the first '=' is trimmed and appended rather than
                        // assigned, so a prefix already added by a DirectLogin line stays in
                        // front, and a second Hostname line is joined directly onto the first.
                        currentConnSett.Server += iniFileContent[line].Substring(iniFileContent[line].IndexOf('=') + 1).Trim();
                     }
                  }
                  else if (iniFileContent[line].StartsWith("QualityLevel=", StringComparison.OrdinalIgnoreCase))
                  {
                     // QualityLevel=High, Medium or Low
                     if (currentConnSett != null)
                     {
                        // Only medium and low, in any case, change the quality; any other value
                        // leaves the section's High default.
                        string qual = iniFileContent[line].Substring(iniFileContent[line].IndexOf('=') + 1).Trim().ToLower();
                        if (qual == "medium")
                        {
                           currentConnSett.Quality = ConnectionSetting.QualityValues.Medium;
                        }
                        if (qual == "low")
                        {
                           currentConnSett.Quality = ConnectionSetting.QualityValues.Low;
                        }
                     }
                  }
                  else if (iniFileContent[line].StartsWith("DirectLogin=true", StringComparison.OrdinalIgnoreCase))
                  {
                     // DirectLogin=true is SCCT
                     if (currentConnSett != null)
                     {
                        currentConnSett.Server = "directlogin://" + currentConnSett.Server;
                     }
                  }
                  else if (iniFileContent[line].StartsWith("DirectLogin=false", StringComparison.OrdinalIgnoreCase))
                  {
                     // DirectLogin=false is ixroza.via
                     if (currentConnSett != null)
                     {
                        currentConnSett.Server = "classic://" + currentConnSett.Server;
                     }
                  }
               }
            }

            return classicIxrozaSett;
         }
      }

      /// <summary>
      /// Get a default help text for the user
      /// </summary>
      /// <returns>Help Text</returns>
      internal static string GetCommandLineHelpText()
      {
         // The help text comes from the assembly's resources, so changing it needs no code change
         // here.
         return Resources.HELPTEXT;
      }
   }
}
