/*
 * Each call returns a new, empty PreconditionService, so registrations made on one instance are
 * not seen by another.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    public static class PreconditionServiceFactory
    {
        public static IPreconditionService GetPreconditionServiceInstance()
        {
            return new PreconditionService();
        }
    }
}
