/*
 * Directory operations behind an interface: create, test for existence, delete, list files, and
 * read or write the access control list as a DirectorySecurity.
 */
using System.IO;
using System.Security.AccessControl;

namespace Core.Contract.Data.IO
{
    public interface IDirectoryService
    {
        void CreateDirectory(string path);

        bool Exists(string path);

        void Delete(string path, bool recursive);

        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);

        /// <summary>
        /// accessControlSections defaults to All.
        /// </summary>
        DirectorySecurity GetAccessControl(string path, AccessControlSections accessControlSections = AccessControlSections.All);

        void SetAccessControl(string path, DirectorySecurity directorySecurity);
    }
}
