/*
 * Declares stop operations: single-stop create, update and delete; lookups by id or stop code
 * within a network; suspended items; moving a route stop; and search, either synchronous or as a
 * Task. The GetStops overloads return CIF Lite Stop records from an importing source, a whole
 * network or a spatial extent.
 */
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;

using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Threading.Tasks;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IStopService
    {
        StopContract AddOrUpdate(StopContract stopContract);

        void Update(StopContract stopContract);

        void Delete(StopContract stopContract);

        StopContract GetSingle(int id, int ptNetworkId);

        /// <summary>
        /// Matches on the stopCode string within one network.
        /// </summary>
        StopContract GetFirstOrDefault(string stopCode, int ptNetworkId);

        IList<StopContract> GetSuspendedItems(int headerId);

        /// <summary>
        /// Takes the route stop, a MoveStopType and the route header id.
        /// </summary>
        void MoveStop(RouteStopContract selectedStop, MoveStopType moveStopType, int routeHeaderId);

        IEnumerable<StopContract> Search(StopSearchParams stopContractSearchParamas);

        /// <summary>
        /// This overload takes an international stop importing source and network-adding arguments
        /// instead of a network id.
        /// </summary>
        IEnumerable<Stop> GetStops(Contract.ImportingSources.InternationalStopImportingSource internationalStopImportingSource, PTNetworkAddingArgs ptNetworkAddingArgs);

        IEnumerable<Stop> GetStops(int ptNetworkId);

        /// <summary>
        /// The extent is a DbGeometry from System.Data.Entity.Spatial.
        /// </summary>
        IEnumerable<Stop> GetStops(int ptNetworkId, DbGeometry extent);

        /// <summary>
        /// Takes the same search parameters as Search but returns a Task.
        /// </summary>
        Task<IEnumerable<StopContract>> SearchAsync(StopSearchParams stopContractSearchParamas);
    }
}
