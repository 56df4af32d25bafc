/*
 * System.IO.File behind IFileService, so file work can be replaced in tests.
 */
using System.IO;
using System.Linq;
using Core.Contract.Data.IO;

namespace GARLELIO.Services.Data.IO
{
    public class FileService : IFileService
    {
        public void Delete(string path) => File.Delete(path);

        public bool Exists(string path) => File.Exists(path);

        /// <summary>
        /// Callers pass a file name built from data (route numbers and the like), so every
        /// character not allowed in a file name is replaced.
        /// </summary>
        public string GetValidPath(string path, string replaceChar = "_") =>
            Path.GetInvalidFileNameChars().Aggregate(path, (current, c) => current.Replace(c.ToString(), replaceChar));

        public void Copy(string sourceFileName, string destFileName, bool overwrite = false) => File.Copy(sourceFileName, destFileName, overwrite);

        public void CopyUsingStream(string sourceFileName, string destFileName)
        {
            using (var source = File.OpenRead(sourceFileName))
            using (var destination = File.Create(destFileName))
            {
                source.CopyTo(destination);
            }
        }

        public void Move(string sourceFileName, string destFileName) => File.Move(sourceFileName, destFileName);

        public string ReadAllText(string path) => File.ReadAllText(path);

        public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);

        public void AppendAllText(string path, string contents) => File.AppendAllText(path, contents);

        public FileStream Create(string path) => File.Create(path);

        public FileStream OpenRead(string path) => File.OpenRead(path);

        public FileStream OpenWrite(string path) => File.OpenWrite(path);
    }
}
