/*
 * Declares service operations for a network. It covers lookups of service numbers by trip header
 * or service id, stop-to-service queries in three overloads, searches with an optional suspended
 * filter, suspend updates, add-or-update and a usage report built from a result header.
 */
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;

using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IServiceService
    {
        void Delete(ServiceContract serviceContract);

        /// <summary>
        /// The trip header ids come in as a HashSet, so duplicates are already removed; the result
        /// is keyed by int.
        /// </summary>
        IDictionary<int, string> GetServiceNumberByTripHeaders(int ptNetworkId, HashSet<int> tripHeaders, CancellationToken cancellationToken = default);

        string GetServiceNumber(int ptNetworkId, int serviceId);

        /// <summary>
        /// Returns a nested map from string to string to a set of strings.
        /// </summary>
        Dictionary<string, Dictionary<string, HashSet<string>>> GetServiceNumberOperatorIdAndDirection(int ptNetworkId, CancellationToken cancellationToken = default);

        IEnumerable<ServiceContract> GetStopServices(int ptNetworkId, int stopId);

        /// <summary>
        /// This overload takes its stops as a DataTable instead of a network and stop id.
        /// </summary>
        IEnumerable<ServiceContract> GetStopServices(DataTable stopsTable);

        /// <summary>
        /// This overload returns service ids as ints, not contracts.
        /// </summary>
        IEnumerable<int> GetStopServices(int ptNetworkId, IEnumerable<int> stopIds);

        List<ServiceContract> Search(ServiceContract serviceSearchParams);

        /// <summary>
        /// showSuspendedServices is a nullable bool, so it has three states: true, false and null.
        /// </summary>
        List<ServiceContract> Search(ServiceContract serviceSearchParams, bool? showSuspendedServices);

        void UpdateSuspend(ServiceContract serviceContract);

        /// <summary>
        /// serviceIds defaults to null, and the same suspend flag is passed for the network and
        /// that optional id list.
        /// </summary>
        void UpdateSuspendAll(int ptNetworkId, bool suspend, IEnumerable<int> serviceIds = null);

        ServiceContract AddOrUpdate(ServiceContract serviceContract);

        IEnumerable<ServiceContract> GetSuspendedItems(int headerId);

        IEnumerable<ServiceUsageReportItem> GetServiceUsageReport(ResultHeaderContract sHeader, CancellationToken cancellationToken = default);
    }
}
