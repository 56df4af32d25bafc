/*
 * File operations behind an interface, close to System.IO.File, plus helpers for path cleanup and
 * stream-based copying.
 */
using System.IO;

namespace Core.Contract.Data.IO
{
    public interface IFileService
    {
        void Delete(string path);

        bool Exists(string path);

        /// <summary>
        /// replaceChar defaults to an underscore.
        /// </summary>
        string GetValidPath(string path, string replaceChar = "_");

        /// <summary>
        /// overwrite defaults to false.
        /// </summary>
        void Copy(string sourceFileName, string destFileName, bool overwrite = false);

        void CopyUsingStream(string sourceFileName, string destFileName);

        void Move(string sourceFileName, string destFileName);

        string ReadAllText(string path);

        void WriteAllText(string path, string contents);

        void AppendAllText(string path, string contents);

        /// <summary>
        /// These return FileStream objects, which are IDisposable and become the caller's to close.
        /// </summary>
        FileStream Create(string path);

        FileStream OpenRead(string path);

        FileStream OpenWrite(string path);
    }
}
