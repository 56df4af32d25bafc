/*
 * Answers file permission questions for the current process and user, and can grant full control
 * on a file to everyone. Each method catches failures and returns false rather than throwing. A
 * false result can therefore mean either "denied" or "could not be checked".
 */
namespace Core.Service
{
    using System.IO;
    using System.Security;
    using System.Security.AccessControl;
    using System.Security.Permissions;
    using System.Security.Principal;

    /// <summary>
    /// Permission Service for writing to file
    /// https://stackoverflow.com/questions/1410127/c-sharp-test-if-user-has-write-access-to-a-folder
    /// https://stackoverflow.com/questions/1793072/need-to-modify-folders-file-permissions-using-c-sharp?lq=1
    /// </summary>
    public class PermissionService : IPermissionService
    {
        /// <summary>
        /// Does this file have this access rule?
        /// https://stackoverflow.com/questions/939117/check-for-permissions-file-directory-permissions-net-c-sharp
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="identityReference">"everyone"</param>
        /// <param name="rights">FileSystemRights.FullControl</param>
        /// <returns></returns>
        public bool DoesFileHaveAccessRule(string filePath, string identityReference, FileSystemRights rights)
        {
            try
            {
                var fileinfo = new FileInfo(filePath);
                // Both explicit and inherited rules are read and translated to account names, so
                // identities are compared as names instead of SIDs.
                var fileAccessRules = fileinfo.GetAccessControl().GetAccessRules(true, true, typeof(NTAccount));
                foreach (var rule in fileAccessRules)
                {
                    var fileRule = rule as FileSystemAccessRule;

                    // The name match ignores case, but the rights must equal the requested set
                    // exactly; a rule granting extra rights does not count.
                    if (fileRule.IdentityReference.Value.ToLower() == identityReference.ToLower()
                       && fileRule.FileSystemRights == rights)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool HasWritePermission(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            FileInfo fileInfo = new FileInfo(filename);

            // The code-access check for write access on the full path runs first. If it grants, an
            // existing file is opened for writing to apply file system rules. If it denies, a
            // demand for all access on the path as given decides the result.
            if (SecurityManager.IsGranted(new FileIOPermission(FileIOPermissionAccess.Write, fileInfo.FullName)))
            {
                return CanOpenForWrite(fileInfo);
            }

            FileIOPermission writePermission = new FileIOPermission(FileIOPermissionAccess.AllAccess, filename);
            try
            {
                writePermission.Demand();
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool CanOpenForWrite(FileInfo fileInfo)
        {
            if (!fileInfo.Exists)
            {
                return true;
            }
            try
            {
                using (fileInfo.Open(FileMode.Open, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                {
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool IsCurrentUserAdmin()
        {
            try
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    WindowsPrincipal principal = new WindowsPrincipal(identity);
                    // Any failure to read the current identity counts as not an administrator.
                    return principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch
            {
                return false;
            }
        }

        public bool SetFileAccessControlToEveryOne(string filePath)
        {
            try
            {
                // A file that already has a full-control rule for the world account (Everyone, under
                // its name in the system's display language) is left unchanged and still reports true.
                if (!DoesFileHaveAccessRule(filePath, new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(NTAccount)).Value, FileSystemRights.FullControl))
                {
                    var fileInfo = new FileInfo(filePath);
                    var fileSecurity = fileInfo.GetAccessControl();
                    // The rule names the well-known world SID rather than an account name, so it
                    // does not depend on the system's display language.
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                    File.SetAccessControl(filePath, fileSecurity);//allow access updates
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
