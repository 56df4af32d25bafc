/*
 * Pulls public-transport network data from the active project's database and either summarises it
 * or exports it. Stop-level service frequencies come from a stored procedure and are regrouped by
 * stop code and then by route header. Service search is handed to a DRT or scheduled-bus search
 * service resolved from the container. Export builds a network for the chosen services and writes
 * it either as one CIF text file or as TransXChange XML, one file per operator and head sign. The
 * TransXChange export collects per-file errors and warnings and throws them only after every file
 * has been attempted.
 */
using Basemap.IO.Contract;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using Basemap.IO.Core.Helper.PTNetworkToTXC;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using PointMap;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading;
using AutoMapper;

namespace Core.Service.Spitfire
{
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService
    {
        #region Service

        /// <summary>
        /// The outer key is each row's Code and the inner key its RouteHeaderId. The value pairs
        /// Average with "Number|OperatorId|DirectionName". Cancellation is checked between groups
        /// and between rows.
        /// </summary>
        public Dictionary<string, Dictionary<int, KeyValuePair<double, string>>> GetServiceFrequencyPerStops(int id, DayOfWeek workinDay, int departureTime,
            int arrivalTime, IEnumerable<VehicleType> vehicleTypes, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var contextBasedonActiveProject = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The query is lazy and only runs at the string.Join below. Types with underlying
                // values 1 and 3 give "1#3". A value not defined in VehicleType makes Enum.GetName
                // return null, so Enum.Parse throws.
                var vehicleTypeIds = vehicleTypes.Select(v =>
                {
                    return (int)Enum.Parse(typeof(VehicleType), Enum.GetName(typeof(VehicleType), v));
                });

                // Disposing the connection here closes it once the reader has been consumed and
                // the dictionary built.
                using (contextBasedonActiveProject.Database.Connection)
                {
                    contextBasedonActiveProject.Database.Connection.Open();
                    var command = contextBasedonActiveProject.Database.Connection.CreateCommand();
                    // An unset context timeout becomes 0, which SqlCommand treats as no time
                    // limit.
                    command.CommandTimeout = contextBasedonActiveProject.Database.CommandTimeout.GetValueOrDefault();
                    command.CommandText = "usp_ServiceFrequencyPerStops";
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("PTNetworkId", id));
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("DepartureTime", departureTime));
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("ArrivalTime", arrivalTime));
                    // The day goes to the procedure as its enum name, for example "Monday".
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("WeekDay", workinDay.ToString()));
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("VehicleTypes", string.Join("#", vehicleTypeIds)));
                    // This must match the separator used to join VehicleTypes above.
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("Delimiter", "#"));

                    List<ServiceFrequencyPerStopsContract> result;
                    using (var reader = command.ExecuteReader())
                    {
                        result = reader.MapToList<ServiceFrequencyPerStopsContract>();
                    }
                    // Guards against a null mapping result, so no rows give an empty dictionary
                    // rather than an exception.
                    result = result ?? new List<ServiceFrequencyPerStopsContract>();

                    var resultTemp = result.GroupBy(s => s.Code)
                            .Select(g => new
                            {
                                Code = g.Key,
                                List = g.ToList()
                            });

                    var @return = new Dictionary<string, Dictionary<int, KeyValuePair<double, string>>>();

                    resultTemp.ForeachWithCancellation(g =>
                    {
                        @return.Add(g.Code, new Dictionary<int, KeyValuePair<double, string>>());
                        foreach (var item in g.List.WithCancellation(cancellationToken))
                        {
                            // When a code has several rows for one route header, only the first is
                            // kept. Each later duplicate just writes "0" to the console and is
                            // dropped.
                            if (@return[g.Code].ContainsKey(item.RouteHeaderId))
                            {
                                Console.WriteLine(0.ToString());
                            }
                            else
                            {
                                @return[g.Code]
                                    .Add(item.RouteHeaderId,
                                    new KeyValuePair<double, string>(
                                        item.Average,
                                        string.Format("{0}|{1}|{2}", item.Number, item.OperatorId, item.DirectionName)));
                            }
                        }
                    }, cancellationToken);

                    return @return;
                }
            }
        }

        /// <summary>
        /// The contract is cast with as, so one that is not the subtype matching type reaches
        /// Search as null. Any ServiceType other than the two handled returns an empty list.
        /// </summary>
        public List<ServiceBaseContract> SearchService(ServiceBaseContract service, ServiceType type)
        {
            switch (type)
            {
                case ServiceType.DRT:
                    return AutofacDependencyInjector.ResolveService<IDRTServiceService>().Search(service as DRTServiceContract).Cast<ServiceBaseContract>().ToList();
                case ServiceType.ScheduleBus:
                    return AutofacDependencyInjector
                        .ResolveService<IServiceService>()
                        .Search(service as ServiceContract)
                        .Cast<ServiceBaseContract>()
                        .ToList();

            }
            return new List<ServiceBaseContract>();
        }

        #endregion

        #region Spitfire Conversion
        public void ExportAsCIF(int ptNetworkId, IEnumerable<int> serviceIds, string filename, string serviceVehicleType = null,
            CancellationToken cancellationToken = default(CancellationToken), IBusyMessage busyMessage = null)
        {
            // The caption stays empty when no vehicle type is given, so the busy message then ends
            // with a trailing space.
            var vehicleTypeCaption = "";
            if (!string.IsNullOrWhiteSpace(serviceVehicleType))
            {
                vehicleTypeCaption = $"({serviceVehicleType})";
            }
            busyMessage?.ChangeNotificationMessage($"Creating Network By Service {vehicleTypeCaption}");
            // Cancellation is passed into the network build and checked again before writing. A
            // cancel therefore never leaves a partly written file from this method.
            var ptNetwork = CreatePTNetworkByServiceId(ptNetworkId, serviceIds, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            _fileWriterService.WriteToText(filename, ptNetwork.ToStringList(true, true, false, true, false, false, true, false, false, false,
                false,
         false, false,
         false), false);
        }

        public void ExportAsTXC(int ptNetworkId, IEnumerable<int> serviceIds, string filename, Core.Common.Enumerations.TXCVersion txcVersion,
            CancellationToken cancellationToken = default(CancellationToken),
            IBusyMessage busyMessage = null)
        {
            List<string> issues = new List<string>();
            List<string> warnings = new List<string>();

            cancellationToken.ThrowIfCancellationRequested();

            // Loading the network takes no token, so a cancel during the database reads only takes
            // effect at the next check.
            var ptNetwork = SpitfireNetworkToPTNetworkContract(ptNetworkId, serviceIds);

            var operatorRouteNumberIdList = new Dictionary<string, HashSet<string>>();
            // Each trip's route header and service are located with First, so a trip whose header
            // or service is absent throws here. Head signs are trimmed and kept once per operator.
            // Services with no trips get no file.
            foreach (var tripHeader in ptNetwork.TripHeaders)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var routeHeader = ptNetwork.RouteHeaders.First(rh => rh.RouteHeaderId == tripHeader.RouteHeaderId);
                var baseService = ptNetwork.Services.First(s => s.ServiceId == routeHeader.ServiceId);
                var operatorId = baseService.OperatorId;
                if (!operatorRouteNumberIdList.ContainsKey(operatorId))
                {
                    operatorRouteNumberIdList.Add(operatorId, new HashSet<string>());
                }
                if (string.IsNullOrEmpty(baseService.HeadSign))
                {
                    // This changes the loaded service itself, and the lookup by head sign further
                    // down relies on it.
                    baseService.HeadSign = baseService.Number;
                }
                if (!operatorRouteNumberIdList[operatorId].Contains(baseService.HeadSign.Trim()))
                {
                    operatorRouteNumberIdList[operatorId].Add(baseService.HeadSign.Trim());
                }
            }

            // totalFiles counts distinct operator and head-sign pairs across all operators.
            var totalFiles = operatorRouteNumberIdList.SelectMany(o => o.Value).Count();

            int fileCount = 1;
            foreach (var operatorRouteNumberId in operatorRouteNumberIdList)
            {
                foreach (var routeNumberId in operatorRouteNumberId.Value)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var path = Path.GetDirectoryName(filename);
                    var fileName = _fileService.GetValidPath($@"{operatorRouteNumberId.Key}_{routeNumberId}_{Path.GetFileName(filename)}", replaceChar: "_");
                    // With one pair, the caller's filename is used unchanged. Otherwise the name
                    // is prefixed in the same directory: operator "OP1", head sign "12" and
                    // "net.xml" give "OP1_12_net.xml", with invalid path characters replaced by
                    // "_".
                    fileName = totalFiles > 1 ? Path.Combine(path, fileName) : filename;
                    // The counter advances even for pairs that are later skipped with a warning or
                    // issue.
                    busyMessage?.ChangeNotificationMessage($@"Start saving {Path.GetFileName(fileName)}, {fileCount++} of {totalFiles}");

                    var network = new Basemap.IO.Contract.CIF.Lite.PTNetwork();
                    // Only the first service matching the pair goes into the file. Its route
                    // headers decide which route stops, trips and trip times follow.
                    var service = ptNetwork.Services
                        .First(s =>
                        s.HeadSign != null && s.HeadSign.Trim() == routeNumberId &&
                        s.OperatorId == operatorRouteNumberId.Key);
                    network.Services.Add(service);
                    network.RouteHeaders = ptNetwork.RouteHeaders.Where(rh => rh.ServiceId == service.ServiceId).ToList();
                    network.RouteStops = ptNetwork.RouteStops.Where(rs => network.RouteHeaders.Exists(rh => rh.RouteHeaderId == rs.RouteHeaderId)).ToList();
                    // Route directions are copied for the whole network, not narrowed to this
                    // service.
                    network.RouteDirections = ptNetwork.RouteDirections;
                    network.TripHeaders = ptNetwork.TripHeaders.Where(th => network.RouteHeaders.Exists(rh => rh.RouteHeaderId == th.RouteHeaderId)).ToList();

                    var tripHeadersId = new HashSet<int>(network.TripHeaders.Select(t => t.TripHeaderId));
                    var routeStopsId = new HashSet<int>(network.RouteStops.Select(s => s.StopId));
                    // A trip time is kept only when its trip belongs to this service and its stop
                    // appears in one of the service's route stops.
                    network.TripTimes = ptNetwork.TripTimes.Where(tt => tripHeadersId.Contains(tt.TripHeaderId) && routeStopsId.Contains(tt.StopId)).ToList();

                    // A pair with no routes or no trips is recorded as a warning and produces no
                    // file.
                    if (!network.RouteHeaders.Any())
                    {
                        warnings.Add($@"{operatorRouteNumberId.Key}_{routeNumberId}: No Routes.");
                        continue;
                    }

                    if (!network.TripHeaders.Any())
                    {
                        warnings.Add($@"{operatorRouteNumberId.Key}_{routeNumberId}: No Trips.");
                        continue;
                    }

                    // Each row is linked to the following row of the same trip, which assumes trip
                    // times arrive grouped by trip in stop order. Example: (trip 5, stop 10),
                    // (trip 5, stop 11), (trip 6, stop 10). The first row gets NextStopId 11 and
                    // the second row's ArrivalTime. The second row gets 0 for both because the
                    // next row is trip 6. The final row is never visited.
                    for (int i = 0; i < network.TripTimes.Count - 1; i++)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        network.TripTimes[i].NextStopId =
                            network.TripTimes[i].TripHeaderId == network.TripTimes[i + 1].TripHeaderId
                            && network.TripTimes[i + 1].StopId != 0
                            ? network.TripTimes[i + 1].StopId
                            : 0;

                        network.TripTimes[i].NextStopArrivalTime =
                            network.TripTimes[i].TripHeaderId == network.TripTimes[i + 1].TripHeaderId
                            && network.TripTimes[i + 1].StopId != 0
                            ? network.TripTimes[i + 1].ArrivalTime
                            : 0;
                    }

                    // Only trips with real start and end dates bound the export period. If none
                    // have them, the converter receives the full DateTime range.
                    var trips = network.TripHeaders.Where(th => th.StartDate > DateTime.MinValue && th.EndDate < DateTime.MaxValue).ToList();
                    DateTime minDate = DateTime.MinValue;
                    DateTime maxDate = DateTime.MaxValue;
                    if (trips.Any())
                    {
                        minDate = trips.Min(th => th.StartDate);
                        maxDate = trips.Max(th => th.EndDate);
                    }

                    var stopIds = new HashSet<int>(network.RouteStops.Select(rs => rs.StopId).Distinct());
                    // Stops are limited to those referenced by this service's route stops.
                    network.Stops = ptNetwork.Stops.Where(s => stopIds.Contains(s.StopId)).ToList();

                    TransXChange result = null;

                    // The catch takes every exception, including the null-result case and a cancel
                    // raised by the check inside the try. Each is recorded as an issue with the
                    // full exception text, and the loop moves on to the next pair.
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        var converter = new Converter(network, minDate, maxDate, Path.GetFileNameWithoutExtension(fileName), _txcModeMapper);
                        result = converter.Convert();
                        if (result == null)
                        {
                            throw new ArgumentNullException("transXChange");
                        }
                    }
                    catch (Exception ex)
                    {
                        issues.Add($"{operatorRouteNumberId.Key}_{routeNumberId}:\r\n{ex}.");
                        continue;
                    }

                    // Only TXC21 is downgraded. Any other version is saved as the converter
                    // produced it.
                    if (txcVersion == Core.Common.Enumerations.TXCVersion.TXC21)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        var txcDowngrader = new Basemap.IO.Core.Helper.TXC.TxcDowngradeHelper(result, Basemap.IO.Contract.TXCVersion.TXC21);
                        txcDowngrader.ConsistencyUpdate();
                        result = txcDowngrader.Txc;
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                    result.SaveAsXML(typeof(TransXChange), fileName);
                }
            }

            // Files saved so far stay on disk. Issues take precedence, so warnings are reported
            // only when no conversion failed.
            if (issues.Any())
            {
                throw new CoreGenericException("Problem on converting: \r\n" + string.Join("\r\n", issues), Edition.Standard);
            }
            if (warnings.Any())
            {
                throw new GenericWarningException(string.Join("\r\n", warnings) ?? "", "Unable to export");
            }
        }

        /// <summary>
        /// The network is loaded in one context. Route headers are filtered by network and service
        /// ids, and their ids then scope route stops and trip headers. Trip times and stops are
        /// read for the whole network and narrowed later by ExportAsTXC.
        /// </summary>
        private Basemap.IO.Contract.CIF.Lite.PTNetwork SpitfireNetworkToPTNetworkContract(int ptNetworkId, IEnumerable<int> serviceIds)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // With lazy loading off, only the explicitly included RouteDirection is populated.
                // Mapping the entities therefore triggers no further queries.
                context.Configuration.LazyLoadingEnabled = false;

                var routeHeaders = context.RouteHeaders.Include(r => r.RouteDirection).Where(r => r.PTNetworkId == ptNetworkId && serviceIds.Contains(r.ServiceId.Value)).ToList();
                var tmpRouteHeadersId = new HashSet<int>(routeHeaders.Select(r => r.RouteHeaderId));

                return new Basemap.IO.Contract.CIF.Lite.PTNetwork()
                {
                    Services = GetServices(context, ptNetworkId, serviceIds).ToList(),
                    RouteHeaders = Mapper.Map<List<GARLELIO.Services.Data.Entities.RouteHeader>, List<Basemap.IO.Contract.CIF.Lite.RouteHeader>>(routeHeaders),
                    RouteDirections = Mapper.Map<List<GARLELIO.Services.Data.Entities.RouteDirection>, List<Basemap.IO.Contract.CIF.Lite.RouteDirection>>(routeHeaders.Select(r => r.RouteDirection)
                        .ToList()),
                    RouteStops = GetRouteStops(context, ptNetworkId, tmpRouteHeadersId),
                    TripHeaders = GetTripHeaders(context, ptNetworkId, tmpRouteHeadersId).ToList(),

                    TripTimes = GetTripTimes(context, ptNetworkId),
                    Stops = GetStops(context, ptNetworkId)
                };
            }
        }
        #endregion
    }
}
