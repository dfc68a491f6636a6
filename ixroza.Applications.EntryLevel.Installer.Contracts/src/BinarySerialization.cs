/*
 * Writes and reads the cache object as a single JSON string inside a length-prefixed BinaryWriter
 * record. Both methods build a SerializationResult that starts as FAILURE and becomes SUCCESS only
 * after the write or read completes. IO errors are swallowed and leave FAILURE, while
 * serialization and security errors are rethrown with a generic message.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security;
    using Newtonsoft.Json;

    /// <summary>
    ///     Binary Serialization operations
    /// </summary>
    internal sealed class BinarySerialization
    {
        /// <summary>
        /// Write the local Cached data to Binary File.
        /// </summary>
        /// <param name="localCacheInfo">localCacheInfo</param>
        /// <param name="filename">filename</param>
        /// <returns>Serialization result</returns>
        internal SerializationResult Serialize(LocalCacheInfo localCacheInfo, string filename)
        {
            // Serialize
            SerializationResult result = new SerializationResult()
            {
                ExitCode = ExitMessage.FAILURE
            };

            try
            {
                // FileMode.Create truncates an existing file, so each write replaces the whole
                // cache rather than appending a record.
                using (BinaryWriter binWrite = new BinaryWriter(File.Open(filename, FileMode.Create, FileAccess.Write)))
                {
                    try
                    {
                        // BinaryWriter.Write(string) prefixes the UTF-8 text with its length,
                        // which is the format BinaryReader.ReadString in Deserialize expects.
                        binWrite.Write(JsonConvert.SerializeObject(localCacheInfo, Formatting.None));
                        result.LocalCacheResult = localCacheInfo;
                        result.ExitCode = ExitMessage.SUCCESS;
                    }
                    catch (SerializationException seriliazationException)
                    {
                        result.ExitCode = ExitMessage.FAILURE;
                        result.ErrorMessage = seriliazationException.Message;
                        // Rethrown with a fixed message, so the caller gets the exception instead
                        // of the result.
                        throw new SerializationException("Error in Writing Data to binary File");
                    }
                    catch (SecurityException securityException)
                    {
                        result.ExitCode = ExitMessage.FAILURE;
                        result.ErrorMessage = securityException.Message;
                        throw new SecurityException("Error in Writing Data to Local Cache File");
                    }
                }
            }
            catch (IOException)
            {
            }

            // Reached with FAILURE when an IOException was caught, e.g. the file is locked or the
            // folder is missing.
            return result;
        }

        /// <summary>
        /// Read the data from Binary File.
        /// </summary>
        /// <param name="filename">filename</param>
        /// <returns>Serialization result</returns>
        internal SerializationResult Deserialize(string filename)
        {
            // Check whether the file name exists or not.
            if (!File.Exists(filename))
            {
                // Unlike other IO errors, a missing file is reported by exception; it is thrown
                // before the try so the IOException handler below does not swallow it.
                throw new IOException(filename + " does not exist");
            }

            LocalCacheInfo localCacheDetails = null;
            SerializationResult result = new SerializationResult()
            {
                ExitCode = ExitMessage.FAILURE
            };

            try
            {
                using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        using (BinaryReader binReader = new BinaryReader(fileStream))
                        {
                            // Reads records until the end of the stream and keeps only the last
                            // one; an empty file leaves the cache null while still reporting
                            // SUCCESS.
                            while (binReader.BaseStream.Position != binReader.BaseStream.Length)
                            {
                                localCacheDetails = JsonConvert.DeserializeObject<LocalCacheInfo>(binReader.ReadString());
                            }
                        }

                        result.LocalCacheResult = localCacheDetails;
                        result.ExitCode = ExitMessage.SUCCESS;
                    }
                    catch (SerializationException serializationException)
                    {
                        result.ExitCode = ExitMessage.FAILURE;
                        result.ErrorMessage = serializationException.Message;
                        throw new SerializationException("Error in fetching Data from Local Cache File");
                    }
                    catch (SecurityException securityException)
                    {
                        result.ExitCode = ExitMessage.FAILURE;
                        result.ErrorMessage = securityException.Message;
                        throw new SecurityException("Error in fetching Data from Local Cache File");
                    }
                }
            }
            catch (IOException)
            {
            }

            // A read cut short by an IOException, such as an EndOfStreamException from a truncated
            // length-prefixed string, returns FAILURE with no cache object.
            return result;
        }
    }
}
