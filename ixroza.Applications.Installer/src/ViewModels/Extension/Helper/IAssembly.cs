/*
 * Wraps reflection calls to load an assembly file, list types and get the executing assembly.
 */
using System.Reflection;

namespace ixroza.Applications.Installer.ViewModels.Extension.Helper
{
    interface IAssembly
    {
        Assembly LoadFile(string assemblyFile);

        System.Type[] GetTypes ();

        Assembly GetExecutingAssembly();
    }
}
