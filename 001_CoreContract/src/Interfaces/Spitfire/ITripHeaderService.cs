/*
 * Declares trip header add-or-update, deletion by network, suspended item lookup and a query of
 * trips for one day.
 */
using Core.Common.Enum;
using Core.Contract.Interfaces.StopFrequency;
using Core.Contract.Spitfire;

using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface ITripHeaderService
    {
        void AddOrUpdateTripHeaders(IList<TripHeaderModel> tripHeaders);

        void Delete(IEnumerable<TripHeaderModel> tripHeaders, int ptNetworkId);

        IList<TripHeaderModel> GetSuspendedItems(int headerId);

        /// <summary>
        /// Filters by vehicle types from Basemap.IO.Contract.CIF.Lite, one DaysEnum day and an int
        /// startTime and endTime pair.
        /// </summary>
        IList<TripHeaderWithService> GetTripHeadersForSpecificDay(int ptNetworkId,
            IEnumerable<Basemap.IO.Contract.CIF.Lite.VehicleType> vehicleTypes, DaysEnum day,
            int startTime, int endTime, CancellationToken cancellationToken = default);
    }
}
