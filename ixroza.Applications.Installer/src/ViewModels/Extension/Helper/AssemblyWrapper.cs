/*
 * Stateful wrapper over System.Reflection.Assembly. GetExecutingAssembly and LoadFile each replace
 * the remembered assembly, and GetTypes lists the types of whichever assembly was set last, so one
 * of those two calls must run before it.
 */
using System;
using System.Reflection;

namespace ixroza.Applications.Installer.ViewModels.Extension.Helper
{
    internal sealed class AssemblyWrapper : IAssembly
    {
        private Assembly myInnerAssembly;

        public Assembly GetExecutingAssembly()
        {
            myInnerAssembly = Assembly.GetExecutingAssembly();
            return myInnerAssembly;
        }

#pragma warning disable CA1062 // Validate arguments of public methods - Suppressed  
        public Assembly LoadFile(string assemblyFile)
        {
            myInnerAssembly = Assembly.LoadFile(assemblyFile);
            return myInnerAssembly;
        }

        public Type[] GetTypes()
        {
            return myInnerAssembly.GetTypes();
        }
#pragma warning restore CA1062 // Validate arguments of public methods - Suppressed  
    }
}
