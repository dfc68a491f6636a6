namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
  using System;
  using System.Diagnostics;
  using System.Globalization;
  using System.Linq;
  using System.Threading;

  /// <summary>
  /// Derives from EventArgs, so an instance can serve directly as an event payload as well as the
  /// input of ConnectRemoteViewerToServer.
  /// </summary>
  internal class ConnectionInfo : EventArgs
  {
    private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ConnectionInfo));

    /// <summary>
    /// Only the context and a Normal window state are set here; every string property stays null
    /// and VncQuality and Port stay 0, so the /quality switch is omitted while Port is still
    /// exported as "0".
    /// </summary>
    internal ConnectionInfo(DeploymentContext context)
    {
      Context = context;
      ViewerWindowState = ViewerWindowState.Normal;
    }

    internal int VncQuality { get; set; }

    internal string Server { get; set; }

    internal string Name { get; set; }

    /// <summary>
    /// gets the server address to connect to, with localhost replaced by the computer name  
    /// </summary>
    internal string ServerResolved
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(Server))
        {
          var server = ServerWithoutOptions;

          string[] serverAndPort = server.Split(":".ToArray(), 2);
          if (string.Compare(serverAndPort[0], "localhost", StringComparison.OrdinalIgnoreCase) == 0 ||
              string.Compare(serverAndPort[0], "127.0.0.1", StringComparison.OrdinalIgnoreCase) == 0)
          {
            if (serverAndPort.Length > 1)
              return string.Join(":", Environment.MachineName, serverAndPort[1]);
            else
              return Environment.MachineName;
          }

          return server;
        }

        // A null, empty or whitespace Server is returned as it is, without resolving.
        return this.Server;
      }
    }

    /// <summary>
    /// gets the server address to connect to, without the options 
    /// </summary>
    internal string ServerWithoutOptions
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(Server))
        {
          var server = Server.Replace("classic://", string.Empty).Replace("directlogin://", string.Empty).Replace("allqualities://", string.Empty).Replace("experti8://", string.Empty);

          var proxy = SocksOption;
          if (!string.IsNullOrEmpty(proxy))
            server = server.Replace(proxy, string.Empty);

          return server;
        }

        return this.Server;
      }
    }

    internal string ServerWithoutOptionsAndPort
    {
      get
      {
        string serverWithoutOptions = this.ServerWithoutOptions;
        if (!string.IsNullOrWhiteSpace(serverWithoutOptions))
        {
          // Drops the port, so "host:5900" gives "host"; a value without a colon is returned
          // whole.
          return serverWithoutOptions.Split(":".ToArray(), 2)[0];
        }

        return serverWithoutOptions;
      }
    }

    internal bool IsClassicIxrozaConnection
    {
      get
      {
        return !string.IsNullOrWhiteSpace(Server) && (Server.Contains("classic://") || Server.Contains("directlogin://"));
      }
    }

    internal bool IsClassicIxrozaDirectLogin
    {
      get
      {
        return !string.IsNullOrWhiteSpace(Server) && Server.Contains("directlogin://");
      }
    }

    internal bool ShowAllQualityOptions
    {
      get
      {
        return !string.IsNullOrWhiteSpace(Server) && Server.Contains("allqualities://");
      }
    }

    internal bool IsDelayedConnectOption
    {
      get
      {
        return !string.IsNullOrWhiteSpace(Server) && Server.Contains("experti8://");
      }
    }

    internal string SocksOption
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(Server))
        {
          // s5:[ is searched before s4:[, so when both occur the s5 block wins; a marker with no
          // later ]// terminator is skipped and the next one is tried, and with neither the result
          // is null.
          foreach (var s in new[] { "s5:[", "s4:[" })
          {
            int index = Server.IndexOf(s, StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
              int endIndex = Server.IndexOf("]//", index + s.Length, StringComparison.OrdinalIgnoreCase);
              if (endIndex >= 0)
                return Server.Substring(index, endIndex + "]//".Length - index);
            }
          }
        }

        return null;
      }
    }

    internal string SocksAddress
    {
      get
      {
        var options = SocksOption;
        if (!string.IsNullOrWhiteSpace(options))
        {
          // Rewrites the block into a prefixed address: "s5:[proxy:1080]//" becomes
          // "50:proxy:1080" and "s4:[proxy:1080]//" becomes "40:proxy:1080".
          return options.Replace("s5:[", "50:").Replace("s4:[", "40:").Replace("]//", string.Empty);
        }

        return options;
      }
    }

    internal string User { get; set; }

    internal string Password { get; set; }

    internal string MonitorSetting { get; set; }

    internal ViewerWindowState ViewerWindowState { get; set; }

    internal DeploymentContext Context { get; set; }

    internal string AdditionalArguments { get; set; }
    
    internal int Port { get; set; }

    /// <summary>
    /// Builds the viewer command line in a fixed order (context, host, quality, connection name,
    /// monitor, window state, extra arguments, culture) and starts the viewer; user, password and
    /// port are not written into the arguments.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerStepThrough]
    internal static Process ConnectRemoteViewerToServer(ConnectionInfo connInfo)
    {
      using (new RVTrace(myTraceDomain, "ConnectRemoteViewerToServer"))
      {
        try
        {
          // The variables are set on the current process before Process.Start so the child
          // inherits them, and the finally block removes them again whether or not the start
          // succeeds.
          Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_REMOTEUSER", connInfo.User);
          // SetEnvironmentVariable with an empty string removes the variable, so an empty password
          // is sent as the literal <pwd.empty> marker to keep it distinct from an unset one.
          Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_REMOTEPWD", connInfo.Password == string.Empty ? "<pwd.empty>" : connInfo.Password);
          Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_SERVERPORT", connInfo.Port.ToString(CultureInfo.InvariantCulture));

          var procStartInfo = new ProcessStartInfo();
          // Quotes around the configured path are trimmed before it is quoted once more, so a path
          // with spaces stays one file name whether or not the setting was already quoted.
          procStartInfo.FileName = string.Format(CultureInfo.InvariantCulture, "\"{0}\"", ExpertIProxyFactory.RemoteAccessSettings.GetRemoteAccessViewerPath(connInfo.Context).Trim('"'));
          procStartInfo.Arguments = string.Format(CultureInfo.InvariantCulture, "/context {0}", connInfo.Context);
          if (!string.IsNullOrWhiteSpace(connInfo.Server))
          {
            // The raw Server string, markers and block included, is passed as the host; only quote
            // escaping is applied.
            procStartInfo.Arguments += string.Format(CultureInfo.InvariantCulture, " /host \"{0}\"", EscapeQuotedArgument(connInfo.Server), connInfo.Context);
          }
          if (connInfo.VncQuality > 0)
          {
            procStartInfo.Arguments += string.Format(CultureInfo.InvariantCulture, " /quality {0}", connInfo.VncQuality);
          }
          if (!string.IsNullOrWhiteSpace(connInfo.Name))
          {
            procStartInfo.Arguments += string.Format(CultureInfo.InvariantCulture, " /connectionname \"{0}\"", EscapeQuotedArgument(connInfo.Name));
          }
          if (!string.IsNullOrWhiteSpace(connInfo.MonitorSetting))
          {
            procStartInfo.Arguments += string.Format(CultureInfo.InvariantCulture, " /monitor {0}", connInfo.MonitorSetting);
          }
          // Normal adds no switch; FixedFullScreen adds /layoutfixed on top of /fullscreen.
          switch (connInfo.ViewerWindowState)
          {
            case ViewerWindowState.FullScreen:
              procStartInfo.Arguments += " /fullscreen";
              break;
            case ViewerWindowState.FixedFullScreen:
              procStartInfo.Arguments += " /fullscreen /layoutfixed";
              break;
          }
          if (!string.IsNullOrWhiteSpace(connInfo.AdditionalArguments))
          {
            procStartInfo.Arguments += string.Format(CultureInfo.InvariantCulture, " {0}", connInfo.AdditionalArguments);
          }
          // Checked after AdditionalArguments are appended, so a /culture given there in any
          // letter case suppresses the thread's UI culture; e.g. with de-DE and no override "
          // /culture de-DE" is added, while the invariant culture prints an empty name and is
          // skipped.
          if (!procStartInfo.Arguments.ToLower().Contains("/culture"))
          {
            var culture = Thread.CurrentThread.CurrentUICulture;
            if (culture != null && !string.IsNullOrWhiteSpace(culture.ToString()))
              procStartInfo.Arguments += string.Format(CultureInfo.InvariantCulture, " /culture {0}", culture);
          }

          procStartInfo.WindowStyle = ProcessWindowStyle.Normal;
          var viewer = Process.Start(procStartInfo);
          WindowsApi.AllowSetForegroundWindow(viewer.Id);

          return viewer;
        }
        finally
        {
          Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_REMOTEUSER", null);
          Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_REMOTEPWD", null);
          Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_SERVERPORT", null);
        }
      }
    }

    // keeps a value inside its surrounding quotes as a single command line argument
    private static string EscapeQuotedArgument(string value)
    {
      // Embedded quotes become \" and trailing backslashes are doubled so the closing quote the
      // caller adds is not escaped; e.g. C:\dir\ becomes C:\dir\\ and a"b becomes a\"b.
      string escaped = value.Replace("\"", "\\\"");
      int trailingBackslashes = escaped.Length - escaped.TrimEnd('\\').Length;
      return escaped + new string('\\', trailingBackslashes);
    }

    public override string ToString()
    {
      // do not insert the password as it is plain text
      return string.Format("Name='{0}' Server='{1}' User='{2}' VncQuality={3} Context={4} Port={5}{6}{7}",
        Name ?? "(null)",
        Server ?? "(null)",
        User ?? "(null)",
        VncQuality,
        Context,
        Port,
        !string.IsNullOrEmpty(MonitorSetting) ? " Monitor=" + MonitorSetting : "",
        !string.IsNullOrEmpty(AdditionalArguments) ? " AdditionalArguments=" + AdditionalArguments : "");
    }
  }
}
