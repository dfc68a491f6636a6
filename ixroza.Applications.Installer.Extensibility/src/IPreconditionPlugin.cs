/*
 * Plugin entry point that receives the precondition service, a UI Dispatcher and installer
 * information.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    using System.Windows.Threading;

    public interface IPreconditionPlugin
    {
        void Init(IPreconditionService preconditionService, Dispatcher uiDispatcher, IInstallerInfo installerInfo);
    }
}
