using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using AD.Plugins.File;
using System.IO;

namespace AD
{
    /// <summary>
    /// Describes a class capable of asynchronous file operations.
    /// </summary>
    public interface IFileStoreAsync
    {
        /// <summary>
        /// Try to read text from the specified path.
        /// </summary>
        /// <returns>The read asynchronous.</returns>
        /// <param name="path">Path.</param>
        Task<TryResult<string>> TryReadTextFileAsync(string path);

        /// <summary>
        /// Reads a file into a byte array.
        /// </summary>
        /// <returns>The read asynchronous.</returns>
        /// <param name="path">Path.</param>
        Task<TryResult<byte[]>> TryReadBinaryFileAsync(string path);

        /// <summary>
        /// Reads a file and allows opertation on the buffer.
        /// </summary>
        /// <returns>The read asynchronous.</returns>
        /// <param name="path">Path.</param>
        /// <param name="readMethod">Read method.</param>
        Task<bool> TryReadBinaryFileAsync(string path, Func<Stream, Task<bool>> readMethod);

        /// <summary>
        /// Writes a string to a file.
        /// </summary>
        /// <returns>The write file async.</returns>
        /// <param name="path">Path.</param>
        /// <param name="contents">Contents.</param>
        Task WriteFileAsync(string path, string contents);

        /// <summary>
        /// Writes a buffer to a file.
        /// </summary>
        /// <returns>The write file async.</returns>
        /// <param name="path">Path.</param>
        /// <param name="contents">Contents.</param>
        Task WriteFileAsync(string path, IEnumerable<byte> contents);

        /// <summary>
        /// Writes to a file as a stream.
        /// </summary>
        /// <returns>The write asynchronous.</returns>
        /// <param name="path">Path.</param>
        /// <param name="writeMethod">Write method.</param>
        Task WriteFileAsync(string path, Func<Stream, Task> writeMethod);
    }
}
