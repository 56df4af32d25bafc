/*
 * Manages the public transport stops of a network: it creates, edits, deletes and looks them up,
 * reads them from a CSV file, and reorders them within a route. AddOrUpdate is the write entry
 * point. It first widens the network's stored extent to take in the stop's coordinates. A stop
 * without an id is then inserted through a bulk copy, with the next free per-network id, and the
 * network's NumberOfStops counter goes up by one. A stop with an id is updated through a
 * parameterised SQL statement. Delete removes the stop's trip times and route-stop rows before the
 * stop and lowers the counter. Each method opens its own context or connection for the active
 * project and disposes it before returning.
 */
using AutoMapper;
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Spatial;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Core.Contract.Data;
using Core.Contract.Extensions;
using Core.Contract.ImportingSources;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using ThinkGeo.Core;
using System.Linq;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using System.Data.SqlClient;
using Core.Common.Enumerations;
using Core.Common;
using Core.Contract;
using CifStop = Basemap.IO.Contract.CIF.Lite.Stop;
using PointShape = ThinkGeo.Core.PointShape;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// Most methods open contexts through the inherited DbContextFactory. The one exception is the
    /// extent-filtered GetStops overload, which uses the injected _dbContextFactory field.
    /// </summary>
    public class StopService : BaseService, IStopService
    {
        #region private members

        #region enums

        /// <summary>
        /// Picks the direction for UpdateNumberOfStops. Any value other than Increase decrements
        /// the counter.
        /// </summary>
        private enum NumberOfStopsUpdateType
        {
            Decrease,
            Increase
        }

        #endregion enums

        #region private methods

        private int GetNewStopId(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Next id is the current maximum for this network plus one, e.g. stops 1, 4
                // and 9 give 10. Ids are per network, so another network's stops never affect
                // the result. A network with no stops starts at 1.
                return (context.Stops
                    .Where(x => x.PTNetworkId == ptNetworkId)
                    .Max(x => (int?)x.StopId) ?? 0) + 1;
            }
        }

        /// <summary>
        /// Builds a one-row table shaped like dbo.Stop and bulk copies it. It then writes the
        /// assigned id back onto the same contract object and increments the network's stop counter
        /// in a separate context.
        /// </summary>
        private StopContract Insert(StopContract stopContract)
        {
            var stopDataTable = BulkCopyService.CreateTable("dbo.Stop");

            // The id is computed in its own context before the row is copied, so it reflects the
            // stops already saved for this network.
            var idNewStop = this.GetNewStopId(stopContract.PTNetworkId);

            // The stop location is converted to DbGeometry for the Location column. The entity is
            // turned into a DataRow that matches the table's columns.
            stopDataTable.Rows.Add(new Stop
            {
                PTNetworkId = stopContract.PTNetworkId,
                StopId = idNewStop,
                Code = stopContract.Code,
                Name = stopContract.Name,
                Town = stopContract.Town,
                Suspend = stopContract.Suspend,
                Location = stopContract.GetStopLocation().ToDbGeometry()
            }.AsDataRow(stopDataTable));

            BulkCopyService.CopyData(stopDataTable, false);
            // The caller gets the new id through the same object it passed in, which AddOrUpdate
            // returns unchanged apart from this id.
            stopContract.StopId = idNewStop;

            this.UpdateNumberOfStops(stopContract.PTNetworkId, NumberOfStopsUpdateType.Increase);

            return stopContract;
        }

        /// <summary>
        /// Rows are matched on both PTNetworkId and StopId, because stop ids are only unique within
        /// a network. Null Name, Town and Code are stored as empty strings. If no row matches,
        /// nothing changes and no error is raised.
        /// </summary>
        public void Update(StopContract stopContract)
        {
            // STGeomFromText reads the @Location value as well-known text with SRID 0.
            // GetStopLocation must therefore yield text in that form.
            string query = @"UPDATE [Stop] SET [Town] = @Town ,[Name] = @Name ,[Code] = @Code ,[Suspend] = @Suspend ,[Location] = geometry::STGeomFromText( @Location , 0)
                        WHERE PTNetworkId=@PTNetworkId and StopId=@StopId";
            using (var sqlConnection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection)
            {
                sqlConnection.Open();
                var cmd = new SqlCommand(query, sqlConnection);

                cmd.Parameters.AddWithValue("@Name", stopContract.Name.EmptyIfNull());
                cmd.Parameters.AddWithValue("@StopId", stopContract.StopId);
                cmd.Parameters.AddWithValue("@PTNetworkId", stopContract.PTNetworkId);
                cmd.Parameters.AddWithValue("@Town", stopContract.Town.EmptyIfNull());
                cmd.Parameters.AddWithValue("@Code", stopContract.Code.EmptyIfNull());
                cmd.Parameters.AddWithValue("@Suspend", stopContract.Suspend);
                cmd.Parameters.AddWithValue("@Location", stopContract.GetStopLocation());
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The counter is read, changed in memory and saved in its own context. An unknown network
        /// id is silently ignored, so the counter is left unchanged.
        /// </summary>
        private void UpdateNumberOfStops(int ptNetworkId, NumberOfStopsUpdateType numberOfStopsUpdateType)
        {
            using (var context = this.DbContextFactory.CreateContextBasedonActiveProject())
            {
                var ptNetwork = context.PTNetworks.FirstOrDefault(x => x.PTNetworkId == ptNetworkId);
                if (ptNetwork is null)
                {
                    return;
                }

                if (numberOfStopsUpdateType == NumberOfStopsUpdateType.Increase)
                {
                    ptNetwork.NumberOfStops++;
                }
                else
                {
                    ptNetwork.NumberOfStops--;
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Extent is stored as well-known text. It is combined with the new point into a bounding
        /// box and saved back. Delete never calls this, so removing stops does not shrink the
        /// extent.
        /// </summary>
        private void UpdateExtentOfPtNetwork(int ptNetworkId, double xCoord, double yCoord)
        {
            using (var context = this.DbContextFactory.CreateContextBasedonActiveProject())
            {
                var ptNetwork = context.PTNetworks.FirstOrDefault(x => x.PTNetworkId == ptNetworkId);
                if (ptNetwork is null)
                {
                    return;
                }

                var newStopLocation = new PointShape(xCoord, yCoord);
                // For example, an extent spanning x 0 to 10 plus a stop at x 12 becomes a box
                // spanning x 0 to 12, with y handled the same way.
                var newExtent = MapUtilities.GetBoundingBoxOfItems(ptNetwork.Extent, newStopLocation);
                ptNetwork.Extent = newExtent.GetWellKnownText();
                context.SaveChanges();
            }
        }

        #endregion private methods

        #endregion private members

        #region interface members

        /// <summary>
        /// Used only by GetStops(int, DbGeometry).
        /// </summary>
        private readonly ITRACCDbContextFactory _dbContextFactory;
        private readonly IRouteStopsService _routeStopsService;
        private readonly ITimeTableService _timeTableService;

        #region constructor

        public StopService(ITRACCDbContextFactory dbContextFactory, ITimeTableService timeTableService,
            IRouteStopsService routeStopsService)
        {
            _dbContextFactory = dbContextFactory;
            _timeTableService = timeTableService;
            _routeStopsService = routeStopsService;
        }

        #endregion constructor

        /// <summary>
        /// Takes the first 19 characters of a new GUID with its hyphens removed, so the result is
        /// 19 hexadecimal digits. AddOrUpdate uses it to fill an empty stop code.
        /// </summary>
        public static string GetStopCode()
        {
            return Guid.NewGuid().ToString().Replace("-", "").Replace("_", "").Substring(0, 19);
        }

        /// <summary>
        /// A StopId of zero or below marks a new stop. Any positive id is treated as an existing
        /// row, even if no such row is saved.
        /// </summary>
        public StopContract AddOrUpdate(StopContract stopContract)
        {
            if (string.IsNullOrEmpty(stopContract.Code))
            {
                stopContract.Code = GetStopCode();
            }

            // The extent is updated for inserts and updates alike, before either runs. A stop
            // moved to a new position therefore widens the extent, and the extent is kept even if
            // the following write fails.
            this.UpdateExtentOfPtNetwork(stopContract.PTNetworkId, stopContract.XCoord, stopContract.YCoord);
            if (stopContract.StopId <= 0)
            {
                return Insert(stopContract);
            }
            Update(stopContract);
            return stopContract;
        }

        /// <summary>
        /// Nothing happens when no stop matches the network and id.
        /// </summary>
        public void Delete(StopContract stopContract)
        {
            using (var context = this.DbContextFactory.CreateContextBasedonActiveProject())
            {
                var stop = context.Stops.FirstOrDefault(x => x.PTNetworkId == stopContract.PTNetworkId && x.StopId == stopContract.StopId);
                if (stop is object)
                {
                    // Dependent timetable and route-stop rows are removed through the injected
                    // services before the stop itself is removed.
                    this._timeTableService.DeleteStopTripTimes(stopContract.StopId, stopContract.PTNetworkId);
                    this._routeStopsService.Delete(stopContract.StopId, stopContract.PTNetworkId);
                    context.Stops.Remove(stop);
                    // The counter is decremented and saved in its own context before this
                    // context's SaveChanges removes the stop.
                    this.UpdateNumberOfStops(stopContract.PTNetworkId, NumberOfStopsUpdateType.Decrease);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no stop matches. Callers must pass an
        /// existing network and stop id.
        /// </summary>
        public StopContract GetSingle(int id, int ptNetworkId)
        {
            using (var context = this.DbContextFactory.CreateContextBasedonActiveProject())
            {
                var mapperContract = new StopContract();
                return Mapper.Map(context.Stops.First(x => x.PTNetworkId == ptNetworkId && x.StopId == id), mapperContract);
            }
        }

        /// <summary>
        /// Looks a stop up by code within one network, unlike GetSingle, which uses the numeric id.
        /// </summary>
        public StopContract GetFirstOrDefault(string stopCode, int ptNetworkId)
        {
            using (var context = this.DbContextFactory.CreateContextBasedonActiveProject())
            {
                var mapperContract = new StopContract();
                return Mapper.Map(context.Stops.FirstOrDefault(x => x.PTNetworkId == ptNetworkId && x.Code == stopCode), mapperContract);
            }
        }

        /// <summary>
        /// Reads the CSV at ptNetworkAddingArgs.Path with invariant culture, so decimals must use a
        /// dot. Columns are chosen by the header names stored in the importing source. Longitude
        /// goes to XCoord and latitude to YCoord. Ids are numbered from 1 in file order, so the
        /// third data row gets StopId 3. A field that does not parse as a double makes GetField
        /// throw and ends the import. All rows are gathered into a list before returning.
        /// </summary>
        public IEnumerable<CifStop> GetStops(InternationalStopImportingSource internationalStopImportingSource,
            PTNetworkAddingArgs ptNetworkAddingArgs)
        {
            var result = new List<CifStop>();
            int counter = 0;
            using (var streamReader = new StreamReader(ptNetworkAddingArgs.Path))
            using (var csvReader = new CsvReader(streamReader, CultureInfo.InvariantCulture, false))
            {
                // CsvHelper needs a Read before ReadHeader can take the first row as the header.
                csvReader.Read();
                csvReader.ReadHeader();
                while (csvReader.Read())
                {
                    var stopLatitude = csvReader.GetField<double>(internationalStopImportingSource.SelectdLatitude);
                    var stopLongitude = csvReader.GetField<double>(internationalStopImportingSource.SelectedLongitude);
                    var stop = new CifStop
                    {
                        Name = csvReader.GetField<string>(internationalStopImportingSource.SelectedStopName),
                        XCoord = stopLongitude,
                        YCoord = stopLatitude,
                        StopId = ++counter
                    };

                    // The code column is optional. When no column is selected, Code is left unset
                    // on each stop.
                    if (!string.IsNullOrEmpty(internationalStopImportingSource.SelectedStopCode))
                    {
                        stop.Code = csvReader.GetField<string>(internationalStopImportingSource.SelectedStopCode);
                    }
                    result.Add(stop);
                }
            }

            return result;
        }

        /// <summary>
        /// The projection runs inside the query and ToList materialises it while the context is
        /// still open. XCoord and YCoord are nullable columns unwrapped with Value.
        /// </summary>
        public IEnumerable<CifStop> GetStops(int ptNetworkId)
        {
            using (var context = this.DbContextFactory.CreateContextBasedonActiveProject())
            {
                return context.Stops.Where(s => s.PTNetworkId == ptNetworkId).Select(s => new CifStop
                {
                    PTNetworkId = s.PTNetworkId,
                    Name = s.Name,
                    StopId = s.StopId,
                    Code = s.Code,
                    XCoord = s.XCoord.Value,
                    YCoord = s.YCoord.Value,
                    Suspend = s.Suspend,
                    Town = s.Town
                }).ToList();
            }
        }

        /// <summary>
        /// The Intersects test is part of the LINQ query, so it is applied in the database rather
        /// than in memory.
        /// </summary>
        public IEnumerable<CifStop> GetStops(int ptNetworkId, DbGeometry extent)
        {
            using (var context = this._dbContextFactory.CreateContextBasedonActiveProject())
            {
                return context.Stops.Where(s => s.PTNetworkId == ptNetworkId && extent.Intersects(s.Location)).Select(s => new CifStop
                {
                    PTNetworkId = s.PTNetworkId,
                    Name = s.Name,
                    StopId = s.StopId,
                    Code = s.Code,
                    XCoord = s.XCoord.Value,
                    YCoord = s.YCoord.Value,
                    Suspend = s.Suspend,
                    Town = s.Town
                }).ToList();
            }
        }

        /// <summary>
        /// headerId is compared with PTNetworkId. Only stops whose Suspend flag is set are
        /// returned.
        /// </summary>
        public IList<StopContract> GetSuspendedItems(int headerId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var stops = context.Stops
                    .Where(x => x.PTNetworkId == headerId)
                    .Where(x => x.Suspend)
                    .ToList();
                var mapperContract = new List<StopContract>();
                Mapper.Map(stops, mapperContract);

                return mapperContract;
            }
        }

        /// <summary>
        /// Loads the route's stops for the network, ordered by StopSequence, and changes the
        /// tracked entities. One SaveChanges at the end writes every changed sequence. Single and
        /// Bottom assume the sequences run 1 to n without gaps.
        /// </summary>
        public void MoveStop(RouteStopContract selectedStop, MoveStopType moveStopType, int routeHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var currentRouteStops = context
                    .RouteStops
                    .Where(x => x.PTNetworkId == selectedStop.PTNetworkId && x.RouteHeaderId.Value == routeHeaderId)
                    .OrderBy(x => x.StopSequence)
                    .ToList();

                // First throws when the stop is not on this route. If the stop appears twice on
                // the route, the occurrence with the lowest sequence is moved.
                var stopContractOnTable = currentRouteStops.First(x => x.StopId == selectedStop.StopId);

                switch (moveStopType)
                {
                    case MoveStopType.Single:
                        //find all entity less than selected stop entities and add 1 to stop sequences.
                        //change order of record. 5=1 so 1=2 2=3 3=4
                        //setthe selected recotrd to 1
                        currentRouteStops.Where(x => x.StopSequence < stopContractOnTable.StopSequence)
                            .ToList().ForEach(x => x.StopSequence = x.StopSequence + 1);

                        stopContractOnTable.StopSequence = 1;
                        break;

                    // For example, with sequences 1 to 5 and the selected stop at 2, stops 3, 4
                    // and 5 become 2, 3 and 4, and the selected stop becomes 5.
                    case MoveStopType.Bottom:
                        //find all entity more than selected stop entities and remove 1 to stop sequences.
                        currentRouteStops.Where(x => x.StopSequence > stopContractOnTable.StopSequence)
                            .ToList().ForEach(x => x.StopSequence = x.StopSequence - 1);

                        stopContractOnTable.StopSequence = currentRouteStops.Count;

                        break;

                    // This swaps the stop with its predecessor. A stop at 3 becomes 2 and the stop
                    // at 2 becomes 3. When there is no stop at sequence minus one, as for the
                    // first stop, nothing changes.
                    case MoveStopType.Up:
                        var currentItem = currentRouteStops
                            .FirstOrDefault(x => x.StopSequence == stopContractOnTable.StopSequence - 1)
                            ;

                        if (currentItem != null)
                        {
                            currentItem.StopSequence++;
                            stopContractOnTable.StopSequence--;
                        }

                        break;

                    // This mirrors Up by swapping with the stop at sequence plus one. The last
                    // stop stays where it is.
                    case MoveStopType.Down:
                        var nextItem = currentRouteStops
                            .FirstOrDefault(x => x.StopSequence == stopContractOnTable.StopSequence + 1);

                        if (nextItem != null)
                        {
                            nextItem.StopSequence--;
                            stopContractOnTable.StopSequence++;
                        }

                        break;
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Each non-empty text filter adds an AND condition using Contains, which matches
        /// substrings. Coordinates must match exactly. With no filters set, every stop of the
        /// network is returned.
        /// </summary>
        public IEnumerable<StopContract> Search(StopSearchParams stopContractSearchParamas)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var mapperContract = new List<StopContract>();

                var stops = context.Stops.Where(x => x.PTNetworkId == stopContractSearchParamas.PTNetworkId).AsQueryable();

                if (!string.IsNullOrEmpty(stopContractSearchParamas.Code))
                {
                    stops = stops.Where(x => x.Code.Contains(stopContractSearchParamas.Code));
                }

                if (!string.IsNullOrEmpty(stopContractSearchParamas.Name))
                {
                    stops = stops.Where(x => x.Name.Contains(stopContractSearchParamas.Name));
                }

                if (!string.IsNullOrEmpty(stopContractSearchParamas.Town))
                {
                    stops = stops.Where(x => x.Town.Contains(stopContractSearchParamas.Town));
                }

                if (stopContractSearchParamas.XCoord.HasValue)
                {
                    stops = stops.Where(x => x.XCoord == stopContractSearchParamas.XCoord);
                }

                if (stopContractSearchParamas.YCoord.HasValue)
                {
                    stops = stops.Where(x => x.YCoord == stopContractSearchParamas.YCoord);
                }

                return Mapper.Map(stops.ToList(), mapperContract);
            }
        }

        /// <summary>
        /// Runs the synchronous Search on the thread pool. Search opens and disposes its own
        /// context, so no context is shared across threads.
        /// </summary>
        public Task<IEnumerable<StopContract>> SearchAsync(StopSearchParams stopContractSearchParamas)
        {
            return Task.Run(() => this.Search(stopContractSearchParamas));
        }

        #endregion interface members
    }
}
