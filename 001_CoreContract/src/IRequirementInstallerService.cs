/*
 * Starts the requirements installer with a notification flag and any number of string arguments.
 */
namespace Core.Contract
{
    public interface IRequirementInstallerService
    {
        void RunRequirementsInstaller(bool ShowNotifications, params string[] args);
    }
}
