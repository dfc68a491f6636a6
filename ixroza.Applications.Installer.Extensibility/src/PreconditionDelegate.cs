/*
 * Parameterless check whose returned flag becomes a precondition's result.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    public delegate PreConditionBasedInstallationFlag PreconditionDelegate();
}
