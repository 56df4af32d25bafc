/*
 * System.IO.Directory behind IDirectoryService, so folder work can be replaced in tests.
 */
using System.IO;
using System.Security.AccessControl;
using Core.Contract.Data.IO;

namespace GARLELIO.Services.Data.IO
{
    /// <summary>
    /// Each member forwards its arguments unchanged to the static System.IO.Directory method, so
    /// results and exceptions are those of that class.
    /// </summary>
    public class DirectoryService : IDirectoryService
    {
        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        public bool Exists(string path) => Directory.Exists(path);

        public void Delete(string path, bool recursive) => Directory.Delete(path, recursive);

        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption) => Directory.GetFiles(path, searchPattern, searchOption);

        /// <summary>
        /// The default, AccessControlSections.All, also reads audit rules, which needs a privilege
        /// that ordinary processes lack.
        /// </summary>
        public DirectorySecurity GetAccessControl(string path, AccessControlSections accessControlSections = AccessControlSections.All) =>
            Directory.GetAccessControl(path, accessControlSections);

        public void SetAccessControl(string path, DirectorySecurity directorySecurity) => Directory.SetAccessControl(path, directorySecurity);
    }
}
