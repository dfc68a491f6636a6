/*
 * Contract for reading and writing remote access settings. Most lookups take a DeploymentContext,
 * so standalone and integrated installations each get their own viewer and server paths, install
 * checks, versions, viewer state and server port. Connection settings, their default accounts, the
 * license extension path and named timeouts take no context.
 */
using System;
using System.Collections.Generic;

namespace ixroza.RemoteAccess.ExpertI
{
    public interface IRemoteAccessSettings
    {
        string GetVncViewerPath(DeploymentContext context);

        string GetVncServerPath(DeploymentContext context);

        bool IsVncServerInstalled(DeploymentContext context);

        bool IsVncViewerInstalled(DeploymentContext context);

        string GetVncViewerIniFilePath(DeploymentContext context);

        string GetRemoteAccessViewerPath(DeploymentContext context);

        String GetViewerVersion(DeploymentContext context);
        String GetServerVersion(DeploymentContext context);
        String GetConnectionSettings();
        void SetConnectionSettings(String connectionSettingsSerializedValue);
        IEnumerable<string> GetConnectionSettingDefaultAccounts();
        void SetConnectionSettingDefaultAccounts(IEnumerable<string> connectionSettingDefaultAccounts);

        /// <summary>
        /// Viewer state is read and saved as a plain string per deployment context.
        /// </summary>
        String ReadViewerState(DeploymentContext context);
        void SaveViewerState(DeploymentContext context, string state);

        int GetVncServerPort(DeploymentContext context);
        void SetVncServerPort(DeploymentContext context, int port);
        string GetLicenseExtensionPath();
        System.TimeSpan GetTimeoutValue(string keyName);
    }
}
