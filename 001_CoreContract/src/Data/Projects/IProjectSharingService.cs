/*
 * Checks whether a project can be shared, moves it to a server with busy reporting, and shares or
 * unshares it as XML.
 */
using Core.Contract.Controls.Notification;

namespace Core.Contract.Data.Projects
{
    public interface IProjectSharingService
    {
        bool CanShareProject(Project project);

        void MoveProjectToServer(Project project, IBusyMessage busyMessage);

        void ShareProjectAsXml(Project project);

        void UnshareProjectAsXml(Project project);
    }
}
