/*
 * Installer step for a shared projects directory. The check hands the work to a checker resolved
 * from the container and relays that checker's progress. The install makes sure a fixed directory
 * exists and grants Everyone full control over it, inherited by its subfolders and files. Log
 * saving merges the checker's history with this installer's own history.
 */
using Core.Contract.RequirementsChecker;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Security.AccessControl;
using System.Security.Principal;
using Prism.Commands;
using Core.Contract.RequirementsChecker.Operations;

namespace GARLELIO.RequirementsInstaller.Installers
{
    public class SharedProjectsAvailabilityInstaller : Installer
    {
        const string _sharedProjectSpitfireDirectory = @"C:\ProgramData\Spitfire";

        public SharedProjectsAvailabilityInstaller()
        {
            Name = "Shared Project Availability Installer";
        }

        protected ISharedProjectsAvailabilityChecker SharedProjectsAvailabilityChecker { get; set; }

        public override bool Check()
        {
            #region FileSystem

            // A fresh checker is resolved on every call and replaces any earlier one, so the
            // history later saved comes from the most recent check.
            SharedProjectsAvailabilityChecker = DependencyInjectionService.Resolve<ISharedProjectsAvailabilityChecker>();
            // Progress is stored locally and also forwarded to this installer's own listener, if
            // one is set.
            SharedProjectsAvailabilityChecker.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
            {
                CheckerProgress = progress;
                ProgressChangedCommand?.Execute(progress);
            });

            return SharedProjectsAvailabilityChecker.Check();

            #endregion
        }

        public async override Task<bool> InstallAsync(CancellationToken token)
        {
            try
            {
                // The base install runs first. Any exception it throws lands in the catch below
                // and turns into a false result.
                await base.InstallAsync(token);

                if (!DirectoryService.Exists(_sharedProjectSpitfireDirectory))
                {
                    DirectoryService.CreateDirectory(_sharedProjectSpitfireDirectory);
                }
                // All sections are read, so the descriptor written back keeps the owner, group and
                // audit data alongside the new rule.
                var directorySecurity = DirectoryService.GetAccessControl(_sharedProjectSpitfireDirectory,
                    AccessControlSections.All);
                // WorldSid with a null domain is the Everyone group.
                SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                // Container and object inheritance with no propagation limits apply the rule to
                // the directory itself, every subdirectory and every file beneath it.
                directorySecurity.AddAccessRule(new FileSystemAccessRule(
                    everyone,
                    FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                DirectoryService.SetAccessControl(_sharedProjectSpitfireDirectory, directorySecurity);
                CheckerProgress = ReportCompleted($"Access control for Everyone set successfully for directory '{_sharedProjectSpitfireDirectory}'.");
                return true;
            }
            catch (Exception e)
            {
                CheckerProgress = ReportException(e, message: $"Could not set access rules for '{_sharedProjectSpitfireDirectory}'.");
                return false;
            }
        }

        public async override Task SaveInstallerLogsAsync()
        {
            await base.SaveInstallerLogsAsync();
            // The null-conditional passes null history when Check has not run yet and no checker
            // exists.
            await SaveInstallerLogsAsync(nameof(SharedProjectsAvailabilityInstaller), SharedProjectsAvailabilityChecker?.History, History);
        }
    }
}
