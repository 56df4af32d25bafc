/*
 * Confirms that the fixed shared projects directory exists and that the Everyone account holds
 * full control on it. The directory's access rules, both explicit and inherited, are read with
 * identities given as account names. The first rule named Everyone decides the result.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using Core.Contract.RequirementsChecker;

namespace Core.Service.RequirementsChecker
{
    public class SharedProjectsAvailabilityChecker : CheckerService, ISharedProjectsAvailabilityChecker
    {
        private const string _sharedProjectSpitfireDirectory = @"C:\ProgramData\Spitfire";

        public override bool Check()
        {
            try
            {
                if (!DirectoryService.Exists(_sharedProjectSpitfireDirectory))
                {
                    CheckerProgress = ReportInternalFailureOccurred($"Directory '{_sharedProjectSpitfireDirectory}' does not exist.");
                    return false;
                }

                var accessControlList = DirectoryService.GetAccessControl(_sharedProjectSpitfireDirectory, AccessControlSections.All);
                FileSystemAccessRule fileSystemAccessRule = null;
                // Passing typeof(NTAccount) turns each rule's identity into an account name so it
                // can be compared as text. The comparison with "Everyone" is exact, and the loop
                // stops at the first match.
                foreach (FileSystemAccessRule rule in accessControlList.GetAccessRules(true, true, typeof(NTAccount)))
                {
                    if (rule.IdentityReference.Value == "Everyone")
                    {
                        fileSystemAccessRule = rule;
                        break;
                    }
                }

                // HasFlag requires every bit of FullControl, so a rule granting only modify, or
                // read and write, fails. A directory with no Everyone rule fails too.
                if (fileSystemAccessRule != null && fileSystemAccessRule.FileSystemRights.HasFlag(FileSystemRights.FullControl))
                {
                    CheckerProgress = ReportCompleted($"Everyone has full control on the directory '{_sharedProjectSpitfireDirectory}'.");
                    return true;
                }

                CheckerProgress = ReportInternalFailureOccurred($"Everyone Access rule not found for directory'{_sharedProjectSpitfireDirectory}'.");
                return false;
            }
            catch (Exception exception)
            {
                CheckerProgress = ReportException(exception, message: $"Could not check access rules for '{_sharedProjectSpitfireDirectory}'.");
                return false;
            }
        }
    }
}
