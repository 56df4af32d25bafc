using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enumerations;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.AccessionReader;
using Core.Contract.Spitfire;
using AutoMapper;
using Core.Contract.AccessionReader;

namespace GARLELIO.Services.Data.AccessionReader
{
    public class AccessionPTNetworkReader : AccessionReader<SpitfirePTNetwork>, IAccessionPTNetworkReader
    {
        public AccessionPTNetworkReader(string path, string password)
            : base(path, password)
        {
            // Columns CheckStructure requires in each table. A table may have more columns.
            // StartDate and EndDate in Blocks are optional, because the date lookup falls back to
            // fixed defaults.
            ShouldHaveColumns = new Dictionary<AccessionTableNames, IList<string>>()
            {
                {AccessionTableNames.RouteVariants, new List<string>{"PTNetworkID","PTNetworkName", "PTNetworkDescription"}},
                {AccessionTableNames.RouteClusters, new List<string>{"PTNetworkID", "ServiceID", "TravelModeID", "Operator","ServiceNo","NumberOnVehicle"}},
                {AccessionTableNames.Routes, new List<string>{"PTNetworkID", "ServiceID", "RouteVariantID", "DirectionID","RouteVariantDesc"}},
                {AccessionTableNames.Directions, new List<string>{"DirectionID", "DirectionName"}},
                {AccessionTableNames.Cluster, new List<string>{"PTNetworkID","StopID", "OrderSeqNo", "RouteClusterID","RouteVariantID", "ServiceID"}},
                {AccessionTableNames.StopPoints, new List<string>{"PTNetworkID","STOPID", "XCoord", "YCoord","TOWN", "StopName", "ImportedSourceID" }},
                {AccessionTableNames.Blocks,new List<string>{"TripID", "PTNetworkID", "RouteVariantID", "ImportedSourceID", "VehicleTypeID", "RunningMonday", "RunningTuesday", "RunningWednesday",
                    "RunningThursday", "RunningFriday", "RunningSaturday", "RunningSunday","ServiceID"}},
                {AccessionTableNames.TripTime,new List<string>{"TripID", "PTNetworkID", "RouteClusterID", "ServiceID","RouteVariantID","DepartureTime","ArrivalTime"}}
            };
        }
        /// <summary>
        /// Maps TravelModeID to the lite vehicle type. Ids not listed become VehicleType.Unknown.
        /// </summary>
        private readonly Dictionary<int, Basemap.IO.Contract.CIF.Lite.VehicleType> _travelModeToVehicleType = new Dictionary<int, Basemap.IO.Contract.CIF.Lite.VehicleType>()
        {
            { 2, Basemap.IO.Contract.CIF.Lite.VehicleType.Ferry },
            { 7, Basemap.IO.Contract.CIF.Lite.VehicleType.Ferry },
            { 8, Basemap.IO.Contract.CIF.Lite.VehicleType.Light_Rail },
            { 9, Basemap.IO.Contract.CIF.Lite.VehicleType.Suburban_Rail },
            { 10, Basemap.IO.Contract.CIF.Lite.VehicleType.Taxi },
            { 11, Basemap.IO.Contract.CIF.Lite.VehicleType.Local_Bus },
            { 12, Basemap.IO.Contract.CIF.Lite.VehicleType.Express_Bus },
            { 13, Basemap.IO.Contract.CIF.Lite.VehicleType.Rail },
            { 14, Basemap.IO.Contract.CIF.Lite.VehicleType.Long_Distance }
        };

        /// <summary>
        /// Returns a network that holds only stops. Rows whose STOPID or coordinates don't parse
        /// are skipped without error.
        /// </summary>
        public SpitfirePTNetwork GetPTNetworkStops(int ptNetworkId,  CancellationToken cancellationToken = default)
        {
            var stopsTabel = AccessFileImporter.ExcuteSelectQuery(string.Format("SELECT * FROM {0}  WHERE PTNetworkID = {1}", AccessionTableNames.StopPoints, ptNetworkId));

            var stops = new List<Stop>();
            for (var row = 0; row < stopsTabel.Rows.Count; row++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                //StopId
                if (int.TryParse(stopsTabel.Rows[row]["STOPID"].ToString(), out var stopId) &&
                    double.TryParse(stopsTabel.Rows[row]["XCoord"].ToString(), out double xCoord) &&
                    double.TryParse(stopsTabel.Rows[row]["YCoord"].ToString(), out double yCoord))
                {
                    var stop = new Stop { StopId = stopId, Town = stopsTabel.Rows[row]["TOWN"].ToString(), XCoord = xCoord, YCoord = yCoord, Name = stopsTabel.Rows[row]["StopName"].ToString(), Code = stopsTabel.Rows[row]["ImportedSourceID"].ToString() };
                    stops.Add(stop);
                }
            }
            var ptNetwork = new SpitfirePTNetwork();
            ptNetwork.Stops.AddRange(stops);
            return ptNetwork;
        }

        /// <summary>
        /// True only when all eight tables exist and each has every column in ShouldHaveColumns.
        /// </summary>
        protected override bool CheckStructure()
        {
            var dataHolders = AccessFileImporter.GetDataHoldersNames();
            if (
                // Route variant names for each route variant ID.
                dataHolders.Contains(AccessionTableNames.RouteVariants.ToString()) &&
                // A route cluster is a sequence of stops actually travelled by a service, in a certain direction. A stop-point may appear more than once in a route cluster, in which case each appearance has a unique sequence number. (This also means that the natural key of the Cluster table is not {PTNetworkID, ServiceID, RouteClusterID}).
                dataHolders.Contains(AccessionTableNames.RouteClusters.ToString()) &&
                dataHolders.Contains(AccessionTableNames.Routes.ToString()) &&
                dataHolders.Contains(AccessionTableNames.Directions.ToString()) &&
                dataHolders.Contains(AccessionTableNames.Cluster.ToString()) &&
                dataHolders.Contains(AccessionTableNames.StopPoints.ToString()) &&
                dataHolders.Contains(AccessionTableNames.Blocks.ToString()) &&
                dataHolders.Contains(AccessionTableNames.TripTime.ToString())
                )
            {
                var routeVariantsColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.RouteVariants.ToString());
                var routeClustersColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.RouteClusters.ToString());
                var routesColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.Routes.ToString());
                var directionsColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.Directions.ToString());
                var clusterColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.Cluster.ToString());
                var stopPointsColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.StopPoints.ToString());
                var blockColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.Blocks.ToString());
                var tripTimeColumns = AccessFileImporter.GetColumnsNames(AccessionTableNames.TripTime.ToString());

                if(ShouldHaveColumns[AccessionTableNames.RouteVariants].All(routeVariantsColumns.Contains) &&
                    ShouldHaveColumns[AccessionTableNames.RouteClusters].All(routeClustersColumns.Contains) &&
                    ShouldHaveColumns[AccessionTableNames.Routes].All(routesColumns.Contains) &&
                    ShouldHaveColumns[AccessionTableNames.Directions].All(directionsColumns.Contains) &&
                    ShouldHaveColumns[AccessionTableNames.Cluster].All(clusterColumns.Contains) &&
                    ShouldHaveColumns[AccessionTableNames.StopPoints].All(stopPointsColumns.Contains) &&
                    ShouldHaveColumns[AccessionTableNames.Blocks].All(blockColumns.Contains) &&
                    ShouldHaveColumns[AccessionTableNames.TripTime].All(tripTimeColumns.Contains))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Converts the tables for one network into lite records with new ids from 1. Steps run in
        /// a fixed order, because later matching relies on ids that earlier steps either leave
        /// alone or have already rewritten.
        /// </summary>
        protected override IList<SpitfirePTNetwork> Convert(IDictionary<AccessionTableNames, DataTable> tables)
        {
            //PT Network Convert Start
            DataTable networkTable = tables[AccessionTableNames.RouteVariants] /* Route variant names for each Route Variant ID row*/;
            List<SpitfirePTNetwork> ptNetworks = new List<SpitfirePTNetwork>();
            for (int row = 0; row < networkTable.Rows.Count; row++)
            {
                SpitfirePTNetwork ptNetwork = new SpitfirePTNetwork()
                {
                    Name = networkTable.Rows[row]["PTNetworkName"].ToString(),
                    Description = networkTable.Rows[row]["PTNetworkDescription"].ToString()
                };
                ptNetworks.Add(ptNetwork);
            }
            //PT Network Convert End

            //Service Convert Start
            DataTable serviceTable = tables[AccessionTableNames.RouteClusters] /*A route-cluster is the sequence of stops that a service actually visits when travelling in a particular direction. These sequences are defined in the Cluster table.
                                                                                 A service may have two routes (one in each direction).
                                                                                 That is, we expect cardinality(Service, Route) = (1, 2). Normally a service will also have two cluster records per stop, one for each direction.
                                                                                 However, for a looped service (typical of some Dutch bus services) the service will pass some stops in the opposite direction.
                                                                                 (So in other words, the cardinality(Cluster, StopPoint) is (1, 1) rather than (1, 2)).
                                                                                 The design of this optimal format therefore does not assume that the cardinality(Service, Route) is (1, 2), nor that cardinality(Cluster, StopPoint) is (1, 2). In fact, the primary keys allow for there to be up to seven Routes per service, and up to 7 stops per Clusters - thus allowing for extremely complex services or stop-places.
                                                                                 The stops are said to be ordered, in order of increasing OrderSeqNo.
                                                                                 This means that some pieces of information, such as departure times, need to be associated with the combination of route-and-stop rather than
                                                                                 just the stop alone. This is done using a pseudo-key, RouteClusterID. So the key on RouteClusterID is the combination {PTNetworkID, ServiceID, RouteID, StopID}.*/;
            List<Service> services = new List<Service>();
            Dictionary<int, VehicleType> vehiceTypes = new Dictionary<int, VehicleType>();
            for (int row = 0; row < serviceTable.Rows.Count; row++)
            {
                if (int.TryParse(serviceTable.Rows[row]["ServiceID"].ToString(), out var serviceId))
                {
                    int.TryParse(serviceTable.Rows[row]["TravelModeID"].ToString(), out int travelModeId);
                    // Add throws if a ServiceID appears twice in RouteClusters. A TravelModeID
                    // that is missing, unparsable or unmapped gives Unknown. This map is keyed by
                    // the original ServiceID and is read again for trip times below.
                    vehiceTypes.Add(serviceId, _travelModeToVehicleType.ContainsKey(travelModeId) ? _travelModeToVehicleType[travelModeId] : VehicleType.Unknown);
                    //TransModeType
                    Service service = new Service
                    {
                        ServiceId = serviceId,
                        ImportedDate = DateTime.Now,
                        OperatorId = serviceTable.Rows[row]["Operator"].ToString(),
                        Number = serviceTable.Rows[row]["ServiceNo"].ToString(),
                        HeadSign = serviceTable.Rows[row]["NumberOnVehicle"].ToString(),
                        VehicleType = vehiceTypes[serviceId]
                    };
                    services.Add(service);
                }
            }
            //Service Convert End

            //RouteHeader Convert Start
            DataTable routeVariantTable = tables[AccessionTableNames.Routes];/* Identifies the route direction, with zero meaning unknown direction, 
                                                                              1 meaning outbound, and 2 meaning inbound.*/
            List<RouteHeader> routeHeaders = new List<RouteHeader>();
            for (int row = 0; row < routeVariantTable.Rows.Count; row++)
            {
                // Rows with an unparsable service, variant or direction id are dropped. Their
                // clusters and trips then never get renumbered.
                if (int.TryParse(routeVariantTable.Rows[row]["ServiceID"].ToString(), out int serviceId) &&
                    int.TryParse(routeVariantTable.Rows[row]["RouteVariantID"].ToString(), out int routeHeaderId) &&
                    int.TryParse(routeVariantTable.Rows[row]["DirectionID"].ToString(), out int Direction))
                {
                    RouteHeader routeHeader = new RouteHeader
                    {
                        ServiceId = serviceId,
                        RouteHeaderId = routeHeaderId,
                        RouteDirectionId = Direction,
                        Code = routeVariantTable.Rows[row]["RouteVariantDesc"] as string
                    };
                    routeHeaders.Add(routeHeader);
                }
            }
            //RouteHeader Convert End

            //RouteDirection Convert Start
            DataTable directionsTable = tables[AccessionTableNames.Directions];/* Direction Index and Direction Name, "Outbound, Inbound, Clockwise, Anticlockwise, Etc" */
            Dictionary<int, string> directions = new Dictionary<int, string>();
            for (int row = 0; row < directionsTable.Rows.Count; row++)
            {
                if (int.TryParse(directionsTable.Rows[row]["DirectionID"].ToString(), out int dirIndex))
                {
                    string dirName = directionsTable.Rows[row]["DirectionName"].ToString();
                    // Add throws on a duplicate DirectionID.
                    directions.Add(dirIndex, dirName);
                }
            }

            //Create a RouteDirection and RouteHeaderID links for each Direction per RouteHeader

            List<RouteDirection> routeDirections = new List<RouteDirection>();
            // Gives every route header its own direction record, numbered from 1, even when
            // headers share a DirectionID. The header's RouteDirectionId switches from a row in
            // the Directions table to this new id. The lookup throws KeyNotFoundException if a
            // DirectionID is not in the Directions table.
            int directionId = 0;
            foreach (var routeHeader in routeHeaders)
            {
                directionId++;
                RouteDirection routeDirection = new RouteDirection() { Name = directions[routeHeader.RouteDirectionId], RouteDirectionId = directionId };
                routeHeader.RouteDirectionId = directionId;
                routeDirections.Add(routeDirection);
            }
            //RouteDirection Convert End

            //RouteStop Convert Start
            DataTable clusterTable = tables[AccessionTableNames.Cluster]/*This table gives the ordered sequence with stops for each ClusterID*/;
            var routeVariantClusters = new List<RouteVariantCluster>();
            for (int row = 0; row < clusterTable.Rows.Count; row++)
            {
                if (int.TryParse(clusterTable.Rows[row]["StopID"].ToString(), out int stopId) &&
                    int.TryParse(clusterTable.Rows[row]["OrderSeqNo"].ToString(), out int stopSequence) &&
                    int.TryParse(clusterTable.Rows[row]["RouteClusterID"].ToString(), out int routeStopId) &&
                    int.TryParse(clusterTable.Rows[row]["RouteVariantID"].ToString(), out int routeHeaderId) &&
                    int.TryParse(clusterTable.Rows[row]["ServiceID"].ToString(), out int serviceId)
                )
                {
                    RouteVariantCluster routeVariantCluster = new RouteVariantCluster
                    {
                        StopId = stopId,
                        StopSequence = stopSequence,
                        RouteStopId = routeStopId,
                        RouteHeaderId = routeHeaderId,
                        ServiceId = serviceId
                    };
                    routeVariantClusters.Add(routeVariantCluster);
                }
            }
            //RouteStop Convert End

            //TripHeader Convert Start
            DataTable tripTable = tables[AccessionTableNames.Blocks];
            List<AccessionTrip> accionTrips = new List<AccessionTrip>();
            for (int row = 0; row < tripTable.Rows.Count; row++)
            {
                AccessionTrip accionTrip = new AccessionTrip
                {
                    TripHeaderId = int.Parse(tripTable.Rows[row]["TripID"].ToString()),
                    RouteHeaderId = int.Parse(tripTable.Rows[row]["RouteVariantID"].ToString()),
                    Code = tripTable.Rows[row]["ImportedSourceID"].ToString(),
                    Monday = bool.Parse(tripTable.Rows[row]["RunningMonday"].ToString()) ? "1" : "0",
                    Tuesday = bool.Parse(tripTable.Rows[row]["RunningTuesday"].ToString()) ? "1" : "0",
                    Wednesday = bool.Parse(tripTable.Rows[row]["RunningWednesday"].ToString()) ? "1" : "0",
                    Thursday = bool.Parse(tripTable.Rows[row]["RunningThursday"].ToString()) ? "1" : "0",
                    Friday = bool.Parse(tripTable.Rows[row]["RunningFriday"].ToString()) ? "1" : "0",
                    Saturday = bool.Parse(tripTable.Rows[row]["RunningSaturday"].ToString()) ? "1" : "0",
                    Sunday = bool.Parse(tripTable.Rows[row]["RunningSunday"].ToString()) ? "1" : "0",
                    ServiceId = int.Parse(tripTable.Rows[row]["ServiceID"].ToString()),
                    StartDate = tripTable.Columns.Contains("StartDate") && DateTime.TryParse(tripTable.Rows[row]["StartDate"].ToString(), out var sDate) ? sDate : new DateTime(2000, 1, 1),
                    EndDate = tripTable.Columns.Contains("EndDate") && DateTime.TryParse(tripTable.Rows[row]["EndDate"].ToString(), out var eDate) ? eDate : new DateTime(2099, 1, 1)
                };
                accionTrips.Add(accionTrip);
            }

            //TripHeader Convert End

            //TripTime Convert Start
            DataTable tripTimesTable = tables[AccessionTableNames.TripTime];
            List<AccessionTripTime> accionTripTimes = new List<AccessionTripTime>();
            for (int row = 0; row < tripTimesTable.Rows.Count; row++)
            {
                AccessionTripTime accionTripTime = new AccessionTripTime()
                {
                    TripHeaderId = int.Parse(tripTimesTable.Rows[row]["TripID"].ToString()),
                    RouteStopId = int.Parse(tripTimesTable.Rows[row]["RouteClusterID"].ToString()),
                    ServiceId = int.Parse(tripTimesTable.Rows[row]["ServiceID"].ToString()),
                    RouteHeaderId = int.Parse(tripTimesTable.Rows[row]["RouteVariantID"].ToString()),
                    DepartureTime = int.Parse(tripTimesTable.Rows[row]["DepartureTime"].ToString()) < 0 ? int.Parse(tripTimesTable.Rows[row]["ArrivalTime"].ToString()) : int.Parse(tripTimesTable.Rows[row]["DepartureTime"].ToString()),
                    ArrivalTime = int.Parse(tripTimesTable.Rows[row]["ArrivalTime"].ToString()) < 0 ? int.Parse(tripTimesTable.Rows[row]["DepartureTime"].ToString()) : int.Parse(tripTimesTable.Rows[row]["ArrivalTime"].ToString()),
                    VehicleType = vehiceTypes[int.Parse(tripTimesTable.Rows[row]["ServiceID"].ToString())]
                };
                accionTripTimes.Add(accionTripTime);
            }
            // Give each trip time the stop of its route cluster.
            var tripTimesGroupedByIds = accionTripTimes.GroupBy(t => new { t.RouteHeaderId, t.ServiceId, t.RouteStopId }).Select(grp => new { tripstops = grp.ToList() }).ToList();
            foreach (var tripTimeGroup in tripTimesGroupedByIds)
            {
                var trip = tripTimeGroup.tripstops[0];
                // Uses the original ServiceId, RouteHeaderId and RouteStopId, so this has to run
                // before the renumbering below.
                var tripStop = routeVariantClusters.First(r => r.RouteHeaderId == trip.RouteHeaderId && r.ServiceId == trip.ServiceId && r.RouteStopId == trip.RouteStopId);
                tripTimeGroup.tripstops.ForEach(s => s.StopId = tripStop.StopId);
            }

            //TripTime Convert End

            //// Because a set of routeHeader Ids may be duplicated for non-Spitfire, and multiple services are merged into one,
            ///// lets create new Route Clusters that are unique, and have increasing ids
            int increaseRouteHeaderId = 1;
            // Gives each route header a new id from 1 in list order, so ids are unique even when
            // two services reuse the same RouteVariantID. Example: headers (service 5, variant 1)
            // and (service 9, variant 1) become 1 and 2. Clusters, trips and trip times are
            // matched on the old (ServiceId, RouteHeaderId) pair before the header itself is
            // renumbered, so the header must be updated last in each pass.
            Dictionary<int, RouteHeader> mapRouteHeaders = routeHeaders.ToDictionary(rh => increaseRouteHeaderId++);
            // All matches on old ids are collected before any new id is written, so a record
            // already renumbered cannot match a later header whose old id equals that new number.
            var routeHeaderMatches = mapRouteHeaders.ToDictionary(m => m.Key, m => new
            {
                Clusters = routeVariantClusters.FindAll(r => r.ServiceId == m.Value.ServiceId && r.RouteHeaderId == m.Value.RouteHeaderId),
                Trips = accionTrips.FindAll(t => t.ServiceId == m.Value.ServiceId && t.RouteHeaderId == m.Value.RouteHeaderId),
                TripTimes = accionTripTimes.FindAll(tripTime => tripTime.ServiceId == m.Value.ServiceId && tripTime.RouteHeaderId == m.Value.RouteHeaderId)
            });
            foreach (var routeHeaderMapper in mapRouteHeaders)
            {
                routeHeaderMatches[routeHeaderMapper.Key].Clusters
                    .ForEach(r => r.RouteHeaderId = routeHeaderMapper.Key);
                routeHeaderMatches[routeHeaderMapper.Key].Trips
                    .ForEach(t => t.RouteHeaderId = routeHeaderMapper.Key);
                routeHeaderMatches[routeHeaderMapper.Key].TripTimes
                    .ForEach(t =>
                    {
                        t.RouteHeaderId = routeHeaderMapper.Key;
                    });
                routeHeaderMapper.Value.RouteHeaderId = routeHeaderMapper.Key;
            }

            // Because a set of Trip Headers may be duplicated for non-Spitfire, and multiple services are merged into one,
            ///// lets create new Trip Headers that are unique, and have increasing ids
            int increaseTripHeaderId = 1;
            // Runs after the route header renumbering, so trip times are matched on the new
            // RouteHeaderId together with the old TripHeaderId and ServiceId. Swapping the two
            // blocks would stop trips and their times from matching.
            Dictionary<int, AccessionTrip> mapTripHeaders = accionTrips.ToDictionary(trip => increaseTripHeaderId++);
            var tripTimeMatches = mapTripHeaders.ToDictionary(m => m.Key, m => accionTripTimes
                .FindAll(tripTime => tripTime.RouteHeaderId == m.Value.RouteHeaderId && tripTime.TripHeaderId == m.Value.TripHeaderId && tripTime.ServiceId == m.Value.ServiceId));
            foreach (var tripHeaderMapper in mapTripHeaders)
            {
                tripTimeMatches[tripHeaderMapper.Key]
                    .ForEach(att => att.TripHeaderId = tripHeaderMapper.Key);
                tripHeaderMapper.Value.TripHeaderId = tripHeaderMapper.Key;
            }

            //Map Accession File To Lite Format
            Mapper.CreateMap<RouteVariantCluster, RouteStop>();
            Mapper.CreateMap<AccessionTrip, TripHeader>();
            Mapper.CreateMap<AccessionTripTime, TripTime>();
            var routeStops = Mapper.Map<List<RouteVariantCluster>, List<RouteStop>>(routeVariantClusters);
            var tripHeaders = Mapper.Map<List<AccessionTrip>, List<TripHeader>>(accionTrips);
            var tripTimes = Mapper.Map<List<AccessionTripTime>, List<TripTime>>(accionTripTimes);

            //RouteHeader// Lets count the number of stops for each route header.....................................
            foreach (var h in routeHeaders)
            {
                // Counted after route headers and clusters share the new ids, and before route
                // stop ids are renumbered.
                h.NumberOfStops = routeStops.FindAll(rs => rs.RouteHeaderId == h.RouteHeaderId).Count;
            }
            // RouteStop // Lets give incrementing Ids....................................
            var newRouteStopId = 1;
            foreach (var s in routeStops)
            {
                // Renumbers from 1 in list order. Trip times keep the RouteStopId they were read
                // with and are not remapped to these ids.
                s.RouteStopId = newRouteStopId++;
            }

            //TripTime// Lets give incrementing Ids....................................
            var tripTimesId = 1;
            foreach (var t in tripTimes)
            {
                t.TripTimeId = tripTimesId++;
            }

            // Service // Lets give incrementing Ids....................................
            int sId = 1;
            // Services get ids from 1 in list order and their route headers follow them. Clusters,
            // trips and trip times keep the original ServiceId.
            Dictionary<int, Service> mapServices = services.ToDictionary(trip => sId++);
            var serviceMatches = mapServices.ToDictionary(m => m.Key, m => routeHeaders.FindAll(r => r.ServiceId == m.Value.ServiceId));
            foreach (var serviceMapper in mapServices)
            {
                serviceMatches[serviceMapper.Key].ForEach(r => r.ServiceId = serviceMapper.Key);
                serviceMapper.Value.ServiceId = serviceMapper.Key;
            }

            // Every network row gets the same lists of services, routes, stops and trips, because
            // ReadTables filters on one PTNetworkID.
            foreach (var ptNetwork in ptNetworks)
            {
                ptNetwork.Services.AddRange(services);
                ptNetwork.RouteHeaders.AddRange(routeHeaders);
                ptNetwork.RouteStops.AddRange(routeStops);
                ptNetwork.RouteDirections.AddRange(routeDirections);
                ptNetwork.TripHeaders.AddRange(tripHeaders);
                ptNetwork.TripTimes.AddRange(tripTimes);
            }
            return ptNetworks;
        }
        
        /// <summary>
        /// With an empty serviceIds list the query ends in "ServiceID in ()", which Access rejects.
        /// The GROUP BY on every selected TripTime column removes exact duplicate rows. Directions
        /// is read whole, with no network filter.
        /// </summary>
        protected IDictionary<AccessionTableNames, DataTable> ReadTables(int ptNetworkId, List<int> serviceIds)
        {
            StringBuilder str = new StringBuilder();
            str.Append("ServiceID in (");
            str.Append(string.Join(",", serviceIds));
            string serviceIdsParameter = str.Append(")").ToString();
            string whereString = string.Format(" WHERE PTNetworkID ={0} AND {1}", ptNetworkId, serviceIdsParameter);
            string tripTimeSql = string.Format("{0} {1} {2}", "SELECT PTNetworkID, ServiceID,RouteVariantID,TripID,ArrivalTime,DepartureTime,RouteClusterID  FROM TripTime", whereString, "GROUP BY PTNetworkID, ServiceID, RouteVariantID,TripID,ArrivalTime,DepartureTime ,RouteClusterID");
            return new Dictionary<AccessionTableNames, DataTable>
            {
                { AccessionTableNames.RouteVariants, AccessFileImporter.ExcuteSelectQuery(string.Format("SELECT * FROM {0} WHERE PTNetworkID ={1}", AccessionTableNames.RouteVariants,ptNetworkId)) /*Route variant names for each Route Variant ID row*/ },
                { AccessionTableNames.RouteClusters, AccessFileImporter.ExcuteSelectQuery(string.Format("SELECT * FROM {0}{1}", AccessionTableNames.RouteClusters, whereString)) /* Route-clusters are groups defined by Operator, TravelModeID and Line Name, not by actual RouteIDs and ServiceIDs. */ },
                { AccessionTableNames.Routes, AccessFileImporter.ExcuteSelectQuery(string.Format("SELECT * FROM {0}{1}", AccessionTableNames.Routes, whereString)) /* Route direction and description per ServiceID */ },
                { AccessionTableNames.Directions, AccessFileImporter.GetRows(AccessionTableNames.Directions.ToString()) },
                { AccessionTableNames.Cluster, AccessFileImporter.ExcuteSelectQuery(string.Format("SELECT * FROM {0}{1}", AccessionTableNames.Cluster, whereString)) /* A route cluster is the sequence of stops that a service actually visits when travelling in a particular direction. These sequences are defined in the Cluster table. */ },
                { AccessionTableNames.Blocks, AccessFileImporter.ExcuteSelectQuery(string.Format("SELECT * FROM {0}{1}", AccessionTableNames.Blocks, whereString)) /* Service numbers and common names, no direct link to stop-points. */ },
                { AccessionTableNames.TripTime, AccessFileImporter.ExcuteSelectQuery(tripTimeSql) /*Times for each time-point in order, stopped at stop points and checkpoints ONLY.  */ }
            };
        }
        private IEnumerable<int> ReadServiceIds(int id)
        {
            var query = string.Format("SELECT ServiceID FROM {0} WHERE PTNETWORKID= {1}", AccessionTableNames.RouteClusters, id);
            // Returns one entry per RouteClusters row, so a service listed twice appears twice.
            return AccessFileImporter.ExcuteSelectQuery(query).Rows.Cast<DataRow>().Select(row => int.Parse(row[0].ToString())).ToList();
        }

        public override IList<SpitfirePTNetwork> ReadHeaders()
        {
            CheckHeaderExists();
            // The direct int cast needs PTNetworkID to be stored as a 32-bit integer column.
            return AccessFileImporter.GetRows(AccessionTableNames.RouteVariants.ToString()).Rows
                .Cast<DataRow>()
                .Select(dataRow => new SpitfirePTNetwork { Name = dataRow["PTNetworkName"].ToString(), PTNetworkId = (int)dataRow["PTNetworkID"] }).ToList();
        }

        public IList<SpitfirePTNetwork> Read(int ptNetworkId, List<int> serviceIds)
        {
            // Checks the structure before reading any table, so a missing table or column fails
            // with CoreGenericException rather than a column lookup error.
            if (!CheckStructure())
            {
                throw new CoreGenericException("Invalid Accession File.", Edition.Free);
            }
            return Convert(ReadTables(ptNetworkId, serviceIds));
        }

        /// <summary>
        /// Packs services, sorted by ascending trip-time count, into batches whose running total
        /// stays below num. A service that would reach or pass num starts a new batch. Example with
        /// num 10 and counts 2, 3, 4, 6: [2,3,4] total 9, then [6]. If the first service already
        /// reaches num, the first batch is left empty. A single service over num gets a batch of
        /// its own.
        /// </summary>
        public List<List<int>> GroupServiceByNumOfTripTime(int ptNetworkId, int num)
        {
            // Counts trip times across all networks. Only services listed for this network are
            // kept, and those with no trip times count as 0.
            var query = String.Format("SELECT SERVICEID, COUNT(*) AS TOTALNUM FROM {0} GROUP BY SERVICEID", AccessionTableNames.TripTime);
            var gtable = AccessFileImporter.ExcuteSelectQuery(query);
            List<int> idsInNetwork = ReadServiceIds(ptNetworkId).ToList();
            var idMapNum = new Dictionary<int, int>();
            // Add throws if ReadServiceIds returns a service twice.
            idsInNetwork.ForEach(id => { idMapNum.Add(id, 0); });
            foreach (DataRow row in gtable.Rows)
            {
                var serviceId = int.Parse(row[0].ToString());
                if (idMapNum.Keys.Contains(serviceId))
                {
                    idMapNum[serviceId] = int.Parse(row[1].ToString());
                }
            }
            Dictionary<int, int> sortedIdToNum = idMapNum.OrderBy(entry => entry.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
            List<List<int>> groups = new List<List<int>> { new List<int>() };
            int total = 0;
            foreach (var entry in sortedIdToNum)
            {
                if (total + entry.Value < num)
                {
                    groups.Last().Add(entry.Key);
                    total += entry.Value;
                }
                else
                {
                    groups.Add(new List<int>());
                    groups.Last().Add(entry.Key);
                    total = entry.Value;
                }
            }
            return groups;
        }
    }
}
