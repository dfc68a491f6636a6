/*
 * Loads a resource plugin from an external assembly and serves localized strings through it.
 * LoadExternalResourceFile resolves the assembly path from ResourceExtension.config through
 * ExtensionConfig, loads the file and instantiates the first type implementing IResourcePlugin.
 * The result is stored in ResourcePlugin. GetResourceValue then asks that plugin for a string in
 * the culture captured at construction, and it yields null until a load has succeeded.
 */
using System;
using System.Globalization;
using System.Linq;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.Utils;
using ixroza.Applications.Installer.ViewModels.Extension.Helper;

namespace ixroza.Applications.Installer.ViewModels.Extension
{
    internal sealed class ExternalResources : IExternalResources
    {
        private IExtensionConfig myExtensionConfig;
        /// <summary>
        /// Captured once from CultureInfo.InstalledUICulture, which is the operating system's
        /// installed UI culture and not the current thread's culture. Later culture changes in the
        /// process do not affect lookups.
        /// </summary>
        private readonly CultureInfo myCultureInfo;
        private IAssembly myAssemblyWrapper;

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

        internal IResourcePlugin ResourcePlugin { get; set; }

        public ExternalResources(IApplicationContext context)
        {
            Context = context;
            myCultureInfo = CultureInfo.InstalledUICulture;
        }

        public string GetResourceValue(string resourceId)
        {
            // The null-conditional call returns null instead of throwing when no plugin is loaded,
            // so callers must handle a null string.
            return ResourcePlugin?.GetResourceString(resourceId, myCultureInfo);
        }

        public bool LoadExternalResourceFile()
        {
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "start loading external resources file");
            var resourceAssemblyName = ExtensionConfig.GetExternalResourceAssemblyPathName("ResourceExtension.config");

            if (string.IsNullOrEmpty(resourceAssemblyName))
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Failed to get the external resource name or path.");
                return false;
            }
            return LoadAssembly(resourceAssemblyName);
        }

        private bool LoadAssembly(string resourceAssemblyName)
        {
            // LoadFile must come first, because GetTypes on the wrapper enumerates the assembly
            // that was loaded most recently.
            AssemblyWrapper.LoadFile(resourceAssemblyName);
            var typelist = from item in AssemblyWrapper.GetTypes()
                           where item.GetInterfaces().Any(iface => iface == typeof(IResourcePlugin))
                           select item;

            if (typelist.FirstOrDefault() != null)
            {
                // The first matching type in GetTypes order is instantiated through its public
                // parameterless constructor. An exception during creation propagates out of this
                // method instead of returning false.
                ResourcePlugin = Activator.CreateInstance(typelist.FirstOrDefault()) as IResourcePlugin;
                if (ResourcePlugin != null)
                {
                    Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Resource extraction is successful");
                    return true;
                }
            }
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Resource extraction is failed");
            return false;
        }
    }
}
