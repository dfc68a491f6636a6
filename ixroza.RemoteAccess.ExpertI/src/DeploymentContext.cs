/*
 * Distinguishes standalone from integrated deployments; most settings lookups take it as a
 * parameter.
 */
namespace ixroza.RemoteAccess.ExpertI
{
    public enum DeploymentContext
    {
        Standalone,
        Integrated
    }
}
