/*
 * Names a binary file, reads data from it and stores LocalCacheInfo into it, reporting a
 * SerializationResult.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    public interface IBinaryFileOperation
    {
        string GetBinaryFileName();

        SerializationResult GetDataFromBinaryFile();

        SerializationResult StoreDataToBinaryFile(LocalCacheInfo cacheInfoToUpdate);
    }
}
