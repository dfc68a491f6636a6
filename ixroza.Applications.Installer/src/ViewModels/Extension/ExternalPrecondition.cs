/*
 * Loads a precondition plugin from an external assembly and keeps it on this instance.
 * LoadExternalPrecondition resolves the assembly path from PreconditionExtension.config through
 * ExtensionConfig, loads the file and instantiates the first type implementing
 * IPreconditionPlugin. The result is stored in PreconditionPlugin. Init then passes the plugin the
 * precondition service, the current UI dispatcher and the installer info given at construction, so
 * Init must follow a successful load.
 */
using System;
using System.Linq;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.ViewModels.Extension.Helper;

namespace ixroza.Applications.Installer.ViewModels.Extension
{
    internal sealed class ExternalPrecondition : IExternalPrecondition
    {
        private IExtensionConfig myExtensionConfig;
        private IAssembly myAssemblyWrapper;

        internal IInstallerInfo InstallerInfo { get; set; }

        internal IPreconditionPlugin PreconditionPlugin { get; set; }

        internal IApplicationContext Context { get; set; }

        internal IExtensionConfig ExtensionConfig
        {
            get => myExtensionConfig ?? (myExtensionConfig = new ExtensionConfig(Context));
            set => myExtensionConfig = value;
        }

        internal IAssembly AssemblyWrapper
        {
            get => myAssemblyWrapper ?? (myAssemblyWrapper = new AssemblyWrapper());
            set => myAssemblyWrapper = value;
        }

        /// <summary>
        /// installerInfo is only held here until Init passes it on to the loaded plugin.
        /// </summary>
        public ExternalPrecondition(IApplicationContext context, IInstallerInfo installerInfo)
        {
            Context = context;
            InstallerInfo = installerInfo;
        }

        public bool LoadExternalPrecondition()
        {
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "start loading external preconditions file");

            var preconditionExtensionAssemblyName = ExtensionConfig.GetExternalResourceAssemblyPathName("PreconditionExtension.config");

            if (string.IsNullOrEmpty(preconditionExtensionAssemblyName))
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "External precondition file does not exists.");
                return false;
            }
            return LoadAssembly(preconditionExtensionAssemblyName);
        }

        private bool LoadAssembly(string resourceAssemblyName)
        {
            // LoadFile must run before GetTypes, because the wrapper lists the types of the
            // assembly it loaded most recently.
            AssemblyWrapper.LoadFile(resourceAssemblyName);
            var typelist = from item in AssemblyWrapper.GetTypes()
                           where item.GetInterfaces().Any(iface => iface == typeof(IPreconditionPlugin))
                           select item;

            if (typelist.FirstOrDefault() != null)
            {
                // If several types implement the interface, the first one returned by GetTypes is
                // chosen. Creation needs a public parameterless constructor, and an exception from
                // Activator propagates instead of reaching the false result below.
                PreconditionPlugin = Activator.CreateInstance(typelist.FirstOrDefault()) as IPreconditionPlugin;
                if (PreconditionPlugin != null)
                {
                    Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Precondition dll is successfully loaded");
                    return true;
                }
            }

            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Failed to load external precondition dll");
            return false;
        }

        public void Init(IPreconditionService preconditionService)
        {
            // PreconditionPlugin stays null when loading failed, and it is used here unchecked.
            // The dispatcher is read from Context at call time, so the plugin receives whatever
            // dispatcher the context reports when Init runs.
            PreconditionPlugin.Init(preconditionService, Context.UIDispatcher.CurrentDispatcher, InstallerInfo);
        }
    }
}
