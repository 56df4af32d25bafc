/*
 * Confirms that the fixed shared projects directory exists and that the Everyone account holds
 * full control on it. The directory's access rules, both explicit and inherited, are read with
 * identities given as security identifiers. The first allow rule for Everyone with full control decides the result.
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
                // Passing typeof(SecurityIdentifier) gives each rule's identity as a SID so it can be
                // compared with the world SID regardless of display language. Only allow rules granting
                // full control are taken, and the loop stops at the first match.
                var worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                foreach (FileSystemAccessRule rule in accessControlList.GetAccessRules(true, true, typeof(SecurityIdentifier)))
                {
                    if (worldSid.Equals(rule.IdentityReference) && rule.AccessControlType == AccessControlType.Allow
                        && rule.FileSystemRights.HasFlag(FileSystemRights.FullControl))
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
