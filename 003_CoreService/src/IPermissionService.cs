/*
 * Declares checks and changes on file access rights, plus a check on whether the current user is
 * an administrator.
 */
using System.Security.AccessControl;
using System.Security.Principal;

namespace Core.Service
{
    public interface IPermissionService
    {
        bool DoesFileHaveAccessRule(string filePath, string identityReference, System.Security.AccessControl.FileSystemRights rights);
        bool HasWritePermission(string filename);
        bool IsCurrentUserAdmin();
        bool SetFileAccessControlToEveryOne(string filePath);
    }
}
