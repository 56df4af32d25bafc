/*
 * Declares a two-step export: first list route headers with their fare counts for a search, then
 * export the chosen route headers of one network.
 */
using Core.Contract.Interfaces.Spitfire.Fares.Model;

using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire.Fares
{
    public interface INetexFareExport
    {
        IList<RouteHeaderWithFareCount> GetRouteWithFareCount(RouteHeaderSearchParameter searchParameter);

        /// <summary>
        /// Returns one validation item type per result; currency and fileBaseAddress are plain
        /// strings, and checkSchemaValidation is a flag.
        /// </summary>
        IList<NetexExporterSchemaValidation> Export(int ptNetworkId, IEnumerable<int> routeHeaderIds,
            string fileBaseAddress, string currency, bool checkSchemaValidation, CancellationToken cancellationToken = default);
    }
}
