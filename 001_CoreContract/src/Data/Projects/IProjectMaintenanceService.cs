/*
 * Runs asynchronous maintenance on a project database and passes status strings to the callback.
 */
using System;
using System.Threading.Tasks;

namespace Core.Contract.Data.Projects
{
    public interface IProjectMaintenanceService
    {
        Task MaintainProjectDb(string projecName, string connectionString, Action<string> onMaintainingAction);
    }
}
