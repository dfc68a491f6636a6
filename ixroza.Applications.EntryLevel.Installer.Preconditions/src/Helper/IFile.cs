using System;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    /// <summary>
    /// File access abstraction. Delete may throw for bad paths, directories, read-only or in-use
    /// files and missing permission, but is silent for a missing file.
    /// </summary>
    internal interface IFile
    {
        /// <summary>
        /// Returns false rather than throwing for null, empty or inaccessible paths.
        /// </summary>
        bool FileExists(string FilePath);

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="fileName">The name of the file to be deleted. Wildcard characters are not supported.</param>
        /// <exception cref="ArgumentException">
        /// <paramref name="fileName"/> is a zero-length string, contains only white space, or contains one or more invalid characters as defined by <see cref="System.IO.Path.GetInvalidPathChars"/>.
        /// -or- <paramref name="fileName"/> refers to a non-file device, such as &quot;con:&quot;, &quot;com1:&quot;, &quot;lpt1:&quot;, etc.in an NTFS environment.
        /// </exception>
        /// <exception cref="ArgumentNullException"><paramref name="fileName"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="fileName"/> is a zero-length string, contains only white space, or contains one or more invalid characters as defined by <see cref="System.IO.Path.GetInvalidPathChars"/>.</exception>
        /// <exception cref="NotSupportedException">
        /// <paramref name="fileName"/> refers to a non-file device, such as &quot;con:&quot;, &quot;com1:&quot;, &quot;lpt1:&quot;, etc. in a non-NTFS environment.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        /// The caller does not have the required permission.
        /// -or-
        /// <paramref name="fileName"/> is a directory. 
        /// -or- 
        /// <paramref name="fileName"/> specified a read-only file.
        /// </exception>
        /// <exception cref="System.IO.IOException">The specified file is in use. </exception>
        /// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed the system-defined maximum length. For example, for paths in NTFS environments, paths longer than 248 characters.</exception>
        /// <remarks>If the file to be deleted does not exist, no exception is thrown.</remarks>
        /// <exception cref="System.IO.DirectoryNotFoundException">
        /// The specified path is invalid, such as being on an unmapped drive.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        /// <paramref name="fileName"/> specified a file that is read-only.
        /// -or- 
        /// This operation is not supported on the current platform.
        /// -or-
        /// <paramref name="fileName"/> specified a directory.
        /// -or-
        /// The caller does not have the required permission.
        /// </exception>
        void Delete(string fileName);
    }
}
