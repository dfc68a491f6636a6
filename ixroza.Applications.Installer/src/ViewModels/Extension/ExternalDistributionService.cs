/*
 * Loads a distribution-service plugin from an external assembly and stores it on the shared
 * application context. LoadExternalDistributionService asks ExtensionConfig for the assembly path
 * named in DistributionService.config, loads that file and picks the first type that implements
 * IDistributionServicePlugin. It creates that type with Activator and assigns it to
 * Context.DistributionServicePlugin, where other code can reach it. Init forwards the product
 * number to that plugin, so it depends on an earlier successful load.
 */
using System;
using System.Linq;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.Utils;
using ixroza.Applications.Installer.ViewModels.Extension.Helper;

namespace ixroza.Applications.Installer.ViewModels.Extension
{
    internal sealed class ExternalDistributionService : IExternalDistributionService
    {
        private IExtensionConfig myExtensionConfig;
        private IAssembly myAssemblyWrapper;

        internal IApplicationContext Context { get; set; }

        internal IExtensionConfig ExtensionConfig
        {
            // The default ExtensionConfig captures Context when it is first created, so Context
            // must already be set by then; a later change to Context is not seen by the cached
            // instance.
            get => myExtensionConfig ?? (myExtensionConfig = new ExtensionConfig(Context));
            set => myExtensionConfig = value;
        }

        internal IAssembly AssemblyWrapper
        {
            get => myAssemblyWrapper ?? (myAssemblyWrapper = new AssemblyWrapper());
            set => myAssemblyWrapper = value;
        }

        public ExternalDistributionService(IApplicationContext context)
        {
            Context = context;
        }

        public bool LoadExternalDistributionService()
        {
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "start loading external Distribution service");
            var distributionServiceAssemblyName = ExtensionConfig.GetExternalResourceAssemblyPathName("DistributionService.config");

            if (string.IsNullOrEmpty(distributionServiceAssemblyName))
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Failed to get the external Distribution service name or path.");
                return false;
            }
            return LoadAssembly(distributionServiceAssemblyName);
        }

        private bool LoadAssembly(string distributionServiceAssemblyName)
        {
            AssemblyWrapper.LoadFile(distributionServiceAssemblyName);
            // GetTypes reads from the assembly that the preceding LoadFile stored in the same
            // wrapper, so these two calls must stay in this order.
            var typelist = from item in AssemblyWrapper.GetTypes()
                           where item.GetInterfaces().Any(iface => iface == typeof(IDistributionServicePlugin))
                           select item;

            if (typelist.FirstOrDefault() != null)
            {
                // FirstOrDefault runs the query again; when several types match, the first one in
                // GetTypes order wins. Activator.CreateInstance needs a public parameterless
                // constructor, and an exception it throws leaves this method instead of producing
                // false.
                Context.DistributionServicePlugin = Activator.CreateInstance(typelist.FirstOrDefault()) as IDistributionServicePlugin;
                if (Context.DistributionServicePlugin != null)
                {
                    Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "DistributionPlugin extraction is successful");
                    return true;
                }
            }
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "DistributionPlugin extraction is failed");
            return false;
        }

        /// <summary>
        /// Calls the plugin held on Context without a null check, so it relies on
        /// LoadExternalDistributionService having returned true first.
        /// </summary>
        public void Init(string productNumber)
        {
            Context.DistributionServicePlugin.Init(productNumber);
        }
    }
}
