/*
 * Declares stop frequency queries over trip headers within a begin and end time window. These take
 * ready-made trip headers, or a network, working day and vehicle types, optionally with a spatial
 * extent.
 */
using Core.Common.Enum;
using Core.Contract.Spitfire;

using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Threading;

using VehicleType = Basemap.IO.Contract.CIF.Lite.VehicleType;

namespace Core.Contract.Interfaces.StopFrequency
{
    public interface IStopFrequencyService
    {
        /// <summary>
        /// Returns two levels of int-keyed dictionaries, ending in lists of StopFrequencyItem.
        /// </summary>
        IDictionary<int, IDictionary<int, IList<StopFrequencyItem>>> GetStopsFrequencyItems(
            IReadOnlyList<TripHeaderWithService> tripHeaders,
            int beginTime,
            int endTime,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// frequencyType selects ByService or ByCombinedStops, and VehicleType is aliased to the
        /// Basemap.IO.Contract.CIF.Lite type.
        /// </summary>
        IList<StopWithFrequencyContract> GetStopsFrequency(
            int ptNetworkId,
            DaysEnum workingDay,
            int beginTime,
            int endTime,
            IEnumerable<VehicleType> vehicleTypes,
            StopFrequencyTypeEnum frequencyType,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns a subset of the given trip headers, using minStopFrequency as the threshold.
        /// </summary>
        IEnumerable<TripHeaderWithService> FilterTripHeaderMinStopFrequency(IReadOnlyList<TripHeaderWithService> tripHeaders,
            int beginTime, int endTime, int minStopFrequency, CancellationToken cancellationToken = default);
        /// <summary>
        /// Like GetStopsFrequency, but it limits the query by a DbGeometry extent and returns PTAL
        /// items keyed by int.
        /// </summary>
        IDictionary<int, IList<PTALStopFrequencyItem>> GetPTALStopFrequency(int ptNetworkId, DaysEnum workingDay, int beginTime, int endTime,
            IEnumerable<VehicleType> vehicleTypes, DbGeometry extent, CancellationToken cancellationToken = default);
    }
}
