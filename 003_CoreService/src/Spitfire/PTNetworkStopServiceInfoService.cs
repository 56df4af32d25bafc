/*
 * Adds the service numbers of a stop to a two-column table of property names and values. It takes
 * the StopId and PTNetworkId values from the matching rows, asks the PT network service for that
 * stop's service numbers, and appends them as one extra row.
 */
using System.Data;
using System.Linq;
using Core.Common;
using Core.Contract.Interfaces.Spitfire;
using Stop = GARLELIO.Services.Data.Entities.Stop;

namespace Core.Service.Spitfire
{
    public class PTNetworkStopServiceInfoService : BaseService, IPTNetworkStopServiceInfoService
    {
        private IPTNetworkService _iptNetworkservice;

        public PTNetworkStopServiceInfoService() 
        {
            _iptNetworkservice = AutofacDependencyInjector.ResolveService<IPTNetworkService>();
        }

        public DataTable GetServiceInfo(DataTable currentInfo)
        {
            // The filter matches on the Property column, and [0] takes the first match. A table
            // with no StopId or PTNetworkId row therefore throws. Index 1 of ItemArray is the
            // value, so a row ("StopId", "42") gives stopId 42.
            var stopObj = currentInfo.Select($"Property='{nameof(Stop.StopId)}'")[0].ItemArray;
            var ptNetworkObj = currentInfo.Select($"Property='{nameof(Stop.PTNetworkId)}'")[0].ItemArray;
            int stopId = System.Convert.ToInt32(stopObj[1]);
            int ptNetworkId = System.Convert.ToInt32(ptNetworkObj[1]);

            var serviceNumbers = _iptNetworkservice.GetStopServiceNumbers(ptNetworkId, stopId);
            var serviceNums = string.Join(",", serviceNumbers);

            // The row is added to the caller's table, which is changed in place and returned. For
            // example, service numbers 5 and 12 give the value "5,12".
            currentInfo.Rows.Add(
                      new object[] {
                        "ServiceNumber", serviceNums
                      });
            return currentInfo;
        }
    }
}
