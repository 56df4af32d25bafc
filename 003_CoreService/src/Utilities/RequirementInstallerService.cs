/*
 * Starts the requirements installer from the application's base folder with an elevation request,
 * passing on the given arguments. While it runs, it can show busy notifications and waits without
 * blocking for the process to exit. A static flag refuses a second launch until then, and a wait
 * cursor stays on for the whole run.
 */
namespace Core.Service.Utilities
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    using Core.Contract;
    using Core.Contract.Data.IO;
    using Core.Common;
    using Core.Themes.Controls.Notification;

    public class RequirementInstallerService : IRequirementInstallerService
    {
        #region Private Data Members
        
        /// <summary>
        /// The flag is static, so it is shared by every instance in the process.
        /// </summary>
        private static bool _isRunning;
        private IFileService _fileService;

        #endregion

        #region Constructor

        public RequirementInstallerService(IFileService fileService)
        {
            _fileService = fileService;
        }
        #endregion

        /// <summary>
        /// Being async void, the method returns to the caller at the first await, and callers can't
        /// await it.
        /// </summary>
        public async void RunRequirementsInstaller(bool ShowNotifications, params string[] args)
        {
            if (!_isRunning)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                string requirementsInstallerPath = AppDomain.CurrentDomain.BaseDirectory +
                                                   "\\GARLELIO.RequirementsInstaller.exe";

                if (_fileService.Exists(requirementsInstallerPath))
                {
                    using (Process process = new Process())
                    {
                        // UseShellExecute with the "runas" verb asks Windows for elevation. The
                        // arguments are joined with single spaces, so an argument that itself
                        // contains a space reaches the installer as two.
                        process.StartInfo = new ProcessStartInfo(requirementsInstallerPath)
                        {
                            CreateNoWindow = false,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            UseShellExecute = true,
                            Verb = "runas",
                            Arguments = string.Join(" ", args)
                        };

                        Guid guid = Guid.NewGuid();

                        if (ShowNotifications)
                        {
                            NotificationHelper.NotifyBusy(guid, "Opening TRACC Requirements Checker");
                        }

                        try
                        {
                            // Start throws when, for example, the user declines the elevation
                            // prompt. The catch clears the notification and cursor and returns
                            // without a message.
                            process.Start();
                        }
                        catch (Exception)
                        {
                            if (ShowNotifications)
                            {
                                NotificationHelper.ReleaseBusy(guid);
                            }

                            Mouse.OverrideCursor = null;
                            return;
                        }

                        // The flag is set only after a successful start and cleared once the
                        // process exits.
                        _isRunning = true;

                        if (ShowNotifications)
                        {
                            NotificationHelper.NotifyBusy(guid, "TRACC Requirements Checker running");
                        }

                        await process.WaitForExitAsync(CancellationToken.None);
                        _isRunning = false;

                        if (ShowNotifications)
                        {
                            NotificationHelper.ReleaseBusy(guid);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Could not find 'TRACC Requirements Installer' app.",
                                    "Critical Error",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Stop);
                }

                // The wait cursor is removed only here, after the installer has exited or could
                // not be found.
                Mouse.OverrideCursor = null;
            }
            else
            {
                // A call made while the installer is still running only shows this message.
                MessageBox.Show("Another instance of the Requirements Checker is running.");
            }
        }

    }
}
