using System;

namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Reads and writes Burn variables of the running bundle.
    /// </summary>
    interface IWixInformation
    {
        /// <summary>
        /// Get wix variable value
        /// </summary>
        /// <param name="variableName">variable nane</param>
        /// <returns>variable value</returns>
        string GetVariableValue(string variableName);

        /// <summary>
        /// Get wix variable value as a version type
        /// </summary>
        /// <param name="variableName">variable nane</param>
        /// <returns>variable value</returns>
        Version GetVersionVariables(string variableName);

        /// <summary>
        /// To set wix variable value
        /// </summary>
        /// <param name="variableName">variable nane</param>
        /// <param name="value">variable value</param>
        void SetVariableValue(string variableName, string value);

        /// <summary>
        /// True when the bundle runs without its wizard, so no page may be shown.
        /// </summary>
        bool InstallerWithoutUI { get; }
    }
}
