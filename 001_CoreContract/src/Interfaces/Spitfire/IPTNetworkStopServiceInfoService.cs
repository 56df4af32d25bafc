/*
 * Declares producing service information as a DataTable from a current DataTable.
 */
using System.Data;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IPTNetworkStopServiceInfoService
    {
        DataTable GetServiceInfo(DataTable currentInfo);
    }
}
