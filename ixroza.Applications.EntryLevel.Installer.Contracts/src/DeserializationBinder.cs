namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;

    /// <summary>
    ///     Binary Deserialization Binder, to use when .Net version is upgraded to higher version
    /// </summary>
    internal sealed class DeserializationBinder : SerializationBinder
    {
        /// <summary>
        ///     For binding object
        /// </summary>
        /// <param name="assemblyName">Assyembly name</param>
        /// <param name="typeName">Type Name</param>
        /// <returns>Returns Type, based on assembly name and type, used when .net version is upgraded to higher version</returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Maps the older type name onto the current contract type, so objects stored under the
            // old name still bind.
            if (typeName == "ixroza.ViewNGo.Install.Contracts.MedicalDeviceValidation.LocalCacheInfo")
            {
                typeName = "ixroza.Applications.EntryLevel.Installer.Contracts.LocalCacheInfo";
            }

            // The type is always looked up in the executing assembly, whatever assembly name the
            // stream records. Type.GetType returns null if the type is not found.
            return Type.GetType(string.Format("{0}, {1}", typeName, Assembly.GetExecutingAssembly().FullName));
        }
    }
}
