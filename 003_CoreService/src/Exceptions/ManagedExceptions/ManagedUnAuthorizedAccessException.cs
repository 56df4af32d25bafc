/*
 * Handles shared-project access-denied exceptions by asking the user, with the exception's
 * message, whether to run the requirements installer. A Yes answer starts the installer and shuts
 * the application down; either answer reports the exception handled. GetManagedExceptionMessage
 * exposes the raw message for callers that show it themselves.
 */
using Core.Contract;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using System.Windows;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedUnAuthorizedAccessException : ManagedException<SharedProjectFileAccessDeniedException>, IManagedExceptionMessage<SharedProjectFileAccessDeniedException>
    {
        private IRequirementInstallerService _requirementInstallerService;
        public ManagedUnAuthorizedAccessException(IDisplayMessageService displayMessageService, IRequirementInstallerService requirementInstallerService) : base(displayMessageService)
        {
            _requirementInstallerService = requirementInstallerService;
        }

        protected override bool CheckExceptionAndShowMessage(SharedProjectFileAccessDeniedException exception)
        {
            var response = ShowQuestion(exception.Message, $"", MessageBoxButton.YesNo);
            if (response == MessageBoxResult.Yes)
            {
                _requirementInstallerService.RunRequirementsInstaller(true);
                // Shutdown follows the installer call, so the application closes once
                // RunRequirementsInstaller returns.
                Application.Current.Shutdown();
            }
            return true;
        }

        public string GetManagedExceptionMessage(SharedProjectFileAccessDeniedException exception)
        {
            return exception.Message;
        }
    }
}
