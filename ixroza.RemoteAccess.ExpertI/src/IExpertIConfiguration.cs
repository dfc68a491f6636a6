using ixroza.RemoteAccess.ExpertI.Internal.Connect;
using ixroza.RemoteAccess.ExpertI.Internal.Security;

namespace ixroza.RemoteAccess.ExpertI
{
    public interface IExpertIConfiguration
    {
        /// <see cref="VncServerSettings.UnattendedLoginEnabled" />
        bool UnattendedLoginEnabled { get; set; }

        /// <see cref="VncServerSettings.UnattendedLoginPassword" />
        string UnattendedLoginPassword { get; set; }

        /// <see cref="VncServerSettings.UnattendedLoginConfirmationTimeout" />
        int UnattendedLoginConfirmationTimeout { get; set; }

        /// <see cref="VncServerSettings.DefaultConfirmedUnattendedLoginAccessMode" />
        AccessModes DefaultConfirmedUnattendedLoginAccessMode { get; set; }

        /// <see cref="VncServerSettings.UnattendedLoginNonConfirmedAccessMode" />
        AccessModes UnattendedLoginNonConfirmedAccessMode { get; set; }

        /// <see cref="VncServerSettings.UnattendedLoginConfirmationTimeoutAccessMode" />
        AccessModes UnattendedLoginConfirmationTimeoutAccessMode { get; set; }

        /// <see cref="VncServerSettings.UnattendedLoginScreenLockedAccessMode" />
        AccessModes UnattendedLoginScreenLockedAccessMode { get; set; }

        /// <see cref="SecurityController.ConnectionGateOpenTimeout" />
        int DefaultConnectionGateOpenTimeout { get; set; }

        /// <see cref="VncServerSettings.DefaultRequestedLoginAccessMode" />
        AccessModes DefaultRequestedLoginAccessMode { get; set; }

        /// <see cref="VncServerSettings.MaxNumberOfConnections" />
        int MaxNumberOfConnections { get; set; }

        /// <see cref="VncServerSettings.MaxNumberOfOpenConnectionRequests" />
        int MaxNumberOfOpenConnectionRequests { get; set; }

        /// <see cref="VncServerSettings.ClientIdleTimeout" />
        int ClientIdleTimeout { get; set; }

        /// <see cref="VncServerSettings.DefaultIntegratedMonitor" />
        string DefaultIntegratedMonitor { get; set; }

        /// <see cref="VncServerSettings.DefaultIntegratedViewerWindowState" />
        ViewerWindowState DefaultIntegratedViewerWindowState { get; set; }

        /// <see cref="VncServerSettings.AllowMultiVncServer" />
        bool AllowMultiVncServer { get; set; }

        /// <see cref="VncServerSettings.ConnectionPort" />
        int ConnectionPort { get; set; }

        /// <see cref="VncServerSettings.ServiceUnusedShutdownTimeout" />
        int ServiceUnusedShutdownTimeout { get; set; }

        /// <see cref="VncServerSettings.AccessCodeSecurityLevel" />
        AccessCodeSecurityLevels AccessCodeSecurityLevel { get; set; }

        /// <see cref="VncServerSettings.InitialMonitor" />
        string InitialMonitor { get; set; }

        /// <see cref="VncServerSettings.ExcludedMonitors" />
        string ExcludedMonitors { get; set; }

        /// <see cref="VncServerSettings.UnattendedLoginUserRole" />
        string UnattendedLoginUserRole { get; set; }

        /// <see cref="RemoteAccessSettings.GetConnectionSettings" />
        string ConnectionSettings { get; set; }

        /// <summary>
        /// Reloads the configurations, see @ref VNC_SETTINGS.
        /// </summary>
        /// <remarks>
        /// In contrast to <see cref="IRemoteAccessSettings.SetConnectionSettings"/>, this method does not influence other ongoing RemoteAccess sessions.
        /// That is, Reload affects next connections.
        /// </remarks>
        /// <remarks>
        /// Note that all other path settings (see <see cref="IRemoteAccessSettings"/>) always re-read the configuration file.
        /// Only these Expert-i settings are effective after calling Reload().
        /// </remarks>
        void Reload();

        /// <summary>
        /// Saves settings.
        /// </summary>
        void Save();
    }
}
