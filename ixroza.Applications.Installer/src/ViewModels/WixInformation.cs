namespace ixroza.Applications.Installer.ViewModels
{
    using System;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Reads and writes the Burn variables of the running bundle through the engine.
    /// </summary>
    internal sealed class WixInformation : IWixInformation
    {
        internal IBootstrapperEngine Bootstrapper { get; set; }

        public WixInformation(IBootstrapperEngine bootstrapper)
        {
            Bootstrapper = bootstrapper;
        }

        /// <summary>
        /// True when Burn runs without the wizard (quiet or embedded); passive runs still show it.
        /// </summary>
        public bool InstallerWithoutUI
        {
            get { return Bootstrapper.Command.Display != Display.Full && Bootstrapper.Command.Display != Display.Passive; }
        }

        /// <summary>
        /// Returns null for a variable the bundle does not hold, as the engine throws on reading it.
        /// </summary>
        public string GetVariableValue(string variableName)
        {
            return Bootstrapper.Engine.StringVariables.Contains(variableName) ? Bootstrapper.Engine.StringVariables[variableName] : null;
        }

        public Version GetVersionVariables(string variableName)
        {
            return Bootstrapper.Engine.VersionVariables.Contains(variableName) ? Bootstrapper.Engine.VersionVariables[variableName] : null;
        }

        public void SetVariableValue(string variableName, string value)
        {
            Bootstrapper.Engine.StringVariables[variableName] = value;
        }
    }
}
