/*
 * Returns graphics card details as string pairs and compares a current set against a cached set,
 * giving an int.
 */
using System.Collections.Generic;

namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    public interface IGPUInformation
    {
        Dictionary<string, string> GetGraphicsCardsInfo();

        int Compare(Dictionary<string, string> currentGraphicsCardInfo, Dictionary<string, string> cacheGraphicsCardInfo);
    }
}
