/*
 * Ranks access-code strength from Low (0) through Weak and Medium to Strong (3).
 */
namespace ixroza.RemoteAccess.ExpertI.Internal.Security
{
    public enum AccessCodeSecurityLevels
    {
        Low = 0x0,

        Weak,

        Medium,

        Strong
    }
}
