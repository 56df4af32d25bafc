/*
 * Writes fare data for selected route headers of a PT network to NeTEx XML files, one base file
 * per route header, and lists route headers that carry fares. Export loads every stop of the
 * network once, then loads the chosen route headers with their fares, stops, service and
 * direction. For each route it builds a FaresModel with one operator, one line, the route's
 * scheduled stop points, passes and user tickets, and hands it to a resolved INetexExporter. When
 * asked, it then schema-checks the "_UserTicket" and "_Pass" files derived from that path.
 * GetRouteWithFareCount is a separate filtered query used to choose which routes to export.
 */
using Autofac;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire.Fares;
using Core.Contract.Interfaces.Spitfire.Fares.Model;
using NetexFares.Core.Contract.Exporter;
using NetexFares.Core.Model;
using NetexFares.XmlModel;
using NetexFares.XmlModel.Model.Netex;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire.Fares
{
    public class NetexFareExport : BaseService, INetexFareExport
    {
        /// <summary>
        /// Filled once per instance; RemoveInvalidPathChar replaces each of these characters with a
        /// space.
        /// </summary>
        private char[] _invalidChars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Version written on the operator and on every scheduled stop point.
        /// </summary>
        private const string AnyVersion = "any";

        /// <summary>
        /// Type of the line's ExternalLineRef, whose value is the route header code.
        /// </summary>
        public const string ExternalLineRefToRouteCodeType = "TRACC";

        /// <summary>
        /// Export Fares Data and save in the xml file
        /// </summary>
        /// <param name="ptNetworkId">PT Network for current project</param>
        /// <param name="routeHeaderIds">Selected RouteHeaders to export </param>
        /// <param name="fileBaseAddress">Full file address.</param>
        /// <param name="currency">The currency for current PtNetwork</param>
        /// <param name="checkSchemaValidation">flag that indicate to check the schema or not</param>
        /// <returns>Return the schema validation messages </returns>
        public IList<NetexExporterSchemaValidation> Export(int ptNetworkId, IEnumerable<int> routeHeaderIds, string fileBaseAddress, string currency, bool checkSchemaValidation, CancellationToken cancellationToken = default)
        {
            // A route stop whose StopId has no entry in this dictionary makes the lookup below
            // throw KeyNotFoundException.
            Dictionary<int, Stop> stopDictionary = GetStops(ptNetworkId);
            // Strips the extension so per-route names can be appended, e.g. "out/fares.xml"
            // becomes "out/fares".
            fileBaseAddress = GetFileAddress(fileBaseAddress);

            List<NetexExporterSchemaValidation> messages = new List<NetexExporterSchemaValidation>();

            // Counts how often each cleaned base name has occurred, so routes with equal names
            // still get distinct files.
            Dictionary<string, int> fileIndex = new Dictionary<string, int>();
            // The serializer and exporter come from one lifetime scope shared by all routes and
            // released after the loop.
            using (var scope = DependencyInjectionService.BeginLifetimeScope())
            {
                var netexSerializer = scope.Resolve<INetexSerializer>();
                var netexExporter = scope.Resolve<INetexExporter>();
                foreach (var routeHeader in GetRouteHeaders(ptNetworkId, routeHeaderIds))
                {
                    // Checked before each route; files already written for earlier routes stay on
                    // disk.
                    cancellationToken.ThrowIfCancellationRequested();
                    var faresModel = new FaresModel();
                    // Distinct drops repeat visits to the same stop; the same StopId always yields
                    // the same dictionary instance, so repeats compare equal. Without it,
                    // GetScheduledStopPoints would add the same key twice and throw.
                    List<Stop> stops = routeHeader.RouteStops.Select(s => stopDictionary[s.StopId.Value]).Distinct().ToList();
                    var @operator = GetOperator(routeHeader.Service);
                    var line = GetLine(@operator, routeHeader.Service, routeHeader);
                    (List<ScheduledStopPoint> scheduleStops, Dictionary<int, string> stopIdToScheduledStopId) = GetScheduledStopPoints(stops);

                    // The model always holds exactly one operator and one line, keyed by their
                    // ids.
                    faresModel.OperatorCodes = new Dictionary<string, Operator>() { { @operator.Id, @operator } };
                    faresModel.Lines = new Dictionary<string, Line>() { { line.Id, line } };
                    // Ids are built from stop codes, so two distinct stops sharing a code make
                    // ToDictionary throw.
                    faresModel.Stops = scheduleStops.ToDictionary(s => s.Id);
                    faresModel.Currency = currency;
                    faresModel.Passes = GetFarePassModels(routeHeader.FarePasses, @operator, line);
                    faresModel.FareUserTickets = GetFareUserTickets(routeHeader.FareUserTickets, stopIdToScheduledStopId, @operator, line);
                    // Example: operator "ABC", service number "12", route code "R1", direction
                    // "Out" give "ABC_12_R1_Out".
                    string file = routeHeader.Service.OperatorId + "_" + routeHeader.Service.Number
                                                                 + "_" + routeHeader.Code + "_"
                                                                 + routeHeader.RouteDirection.Name;
                    // Cleaning happens before the duplicate check, so names that differ only in
                    // invalid characters count as the same name.
                    file = RemoveInvalidPathChar(file);
                    // The first occurrence keeps the plain name with count 0; the second becomes
                    // "ABC_12_R1_Out_1", the third "ABC_12_R1_Out_2".
                    if (fileIndex.ContainsKey(file))
                    {
                        fileIndex[file]++;
                        file += $"_{fileIndex[file]}";
                    }
                    else
                    {
                        fileIndex.Add(file, 0);
                    }

                    // Example: "out/fares" and "ABC_12_R1_Out" give "out/fares_ABC_12_R1_Out.xml".
                    string fileAddress = fileBaseAddress + "_" + file + ".xml";
                    netexExporter.ExportNetex(faresModel, fileAddress);
                    if (checkSchemaValidation)
                    {
                        // CheckSchema derives the "_UserTicket" and "_Pass" names from this
                        // address, so it relies on the exporter writing those files beside it.
                        messages.AddRange(CheckSchema(netexSerializer, fileAddress));
                    }
                }

                // Holds entries only for files with errors or warnings; it stays empty when
                // checking is off.
                return messages;
            }
        }

        /// <summary>
        /// Gets RouteHeaders with FareCount.
        /// </summary>
        public IList<RouteHeaderWithFareCount> GetRouteWithFareCount(RouteHeaderSearchParameter searchParameter)
        {
            // The projection comes before the optional filters, so they test projected fields and
            // the whole query still runs in the database. Only route headers with at least one
            // ticket or pass are returned.
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var query = dbContext.RouteHeaders
                        .Where(x => x.PTNetworkId == searchParameter.PtNetworkId
                                    && (x.FareUserTickets.Count > 0 || x.FarePasses.Count > 0))
                        .Select(r => new RouteHeaderWithFareCount
                        {
                            FarePassCount = r.FarePasses.Count,
                            FareUserTicketCount = r.FareUserTickets.Count,
                            ServiceId = r.ServiceId.Value,
                            ServiceNumber = r.Service.Number,
                            ServiceOperatorId = r.Service.OperatorId,
                            PtNetworkId = r.PTNetworkId,
                            RouteHeaderCode = r.Code,
                            RouteHeaderDirection = r.RouteDirection.Name,
                            RouteHeaderId = r.RouteHeaderId,
                            IsSuspended = r.Service.Suspend
                        });

                // A null or empty filter value adds no condition; Contains is a substring match.
                if (!string.IsNullOrEmpty(searchParameter.ServiceNumber))
                {
                    query = query.Where(x => x.ServiceNumber.Contains(searchParameter.ServiceNumber));
                }

                if (!string.IsNullOrEmpty(searchParameter.RouteHeaderCode))
                {
                    query = query.Where(x => x.RouteHeaderCode.Contains(searchParameter.RouteHeaderCode));
                }

                if (!string.IsNullOrEmpty(searchParameter.ServiceOperatorId))
                {
                    query = query.Where(x => x.ServiceOperatorId.Contains(searchParameter.ServiceOperatorId));
                }

                // No value means both suspended and active services are returned.
                if (searchParameter.IsSuspendedItem.HasValue)
                {
                    query = query.Where(x => x.IsSuspended == searchParameter.IsSuspendedItem.Value);
                }

                // Materialized here because the context is disposed when the using block ends.
                return query.ToList();
            }
        }

        /// <summary>
        /// Given "out/fares_X.xml", checks "out/fares_X_UserTicket.xml" and "out/fares_X_Pass.xml".
        /// A missing file is skipped, and a file adds an entry only when it has errors or warnings.
        /// </summary>
        private List<NetexExporterSchemaValidation> CheckSchema(INetexSerializer netexSerializer, string fileName)
        {
            List<NetexExporterSchemaValidation> messages = new List<NetexExporterSchemaValidation>();
            // Removes ".xml" again so the suffixes attach to the bare name.
            var fileBaseAdress = GetFileAddress(fileName);
            var userTicketAddress = fileBaseAdress + "_UserTicket.xml";
            if (File.Exists(userTicketAddress))
            {
                (IEnumerable<System.Exception> result, IEnumerable<System.Exception> warning) = netexSerializer.SchemaChecker(userTicketAddress);
                if (result.Any() || warning.Any())
                {
                    messages.Add(new NetexExporterSchemaValidation(userTicketAddress, result, warning));
                }
            }

            var passAddress = fileBaseAdress + "_Pass.xml";
            if (File.Exists(passAddress))
            {
                (IEnumerable<System.Exception> result, IEnumerable<System.Exception> warning) = netexSerializer.SchemaChecker(passAddress);
                if (result.Any() || warning.Any())
                {
                    messages.Add(new NetexExporterSchemaValidation(passAddress, result, warning));
                }
            }

            return messages;
        }

        /// <summary>
        /// Every pass is tagged with this route's operator and line ids; name, package, duration,
        /// profile and price are copied as they are.
        /// </summary>
        private List<FarePassModel> GetFarePassModels(IEnumerable<FarePass> passes, Operator @operator, Line line)
        {
            return passes.Select(p => new FarePassModel
            {
                Name = p.Name,
                SalesOfferPackage = p.SalesOfferPackage,
                Duration = p.Duration,
                UserProfile = p.UserProfile,
                OperatorRef = @operator.Id,
                LineRef = line.Id,
                Price = p.Price,
            }).ToList();
        }

        /// <summary>
        /// Every ticket uses a distance tariff. A combination is kept only when it has a price and
        /// both of its stops lie on this route, which keeps the dictionary lookups below from
        /// failing.
        /// </summary>
        private List<FareUserTicketModel> GetFareUserTickets(IEnumerable<FareUserTicket> tickets, Dictionary<int, string> stopIdToScheduledStopId, Operator @operator, Line line)
        {
            List<FareUserTicketModel> fareUserTickets = new List<FareUserTicketModel>();
            foreach (var item in tickets)
            {
                FareUserTicketModel fareUserTicket = new FareUserTicketModel
                {
                    Name = item.Name,
                    SalesOfferPackage = item.SalesOfferPackage,
                    UserProfile = item.UserProfile,
                    OperatorRef = @operator.Id,
                    LineRef = line.Id,
                    TariffStructure = NetexFares.Core.Contract.TariffStructureEnum.Distance,
                    DestinationCombinations = item.FareCombinations.Where(d => d.Price.HasValue
                                                                               && stopIdToScheduledStopId.ContainsKey(d.StartStopId)
                                                                               && stopIdToScheduledStopId.ContainsKey(d.EndStopId)
                                                                         )
                                                                   .Select(combination => new DestinationCombination
                                                                   {
                                                                       Price = combination.Price.Value,
                                                                       StartId = stopIdToScheduledStopId[combination.StartStopId],
                                                                       EndId = stopIdToScheduledStopId[combination.EndStopId]
                                                                   }).ToList()
                };
                fareUserTickets.Add(fareUserTicket);
            }

            return fareUserTickets;
        }

        /// <summary>
        /// Joins the directory and the name without extension with "/", e.g. "out/a.xml" becomes
        /// "out/a".
        /// </summary>
        private string GetFileAddress(string filename)
        {
            return Path.GetDirectoryName(filename) + "/" + Path.GetFileNameWithoutExtension(filename);
        }

        /// <summary>
        /// Line id is operator id plus service number, e.g. "noc:ABC:12". The external reference
        /// carries the route header code, so each line can be traced back to its route.
        /// </summary>
        private Line GetLine(Operator opt, GARLELIO.Services.Data.Entities.Service service, GARLELIO.Services.Data.Entities.RouteHeader routeHeader)
        {
            return new Line()
            {
                Id = opt.Id + ":" + service.Number,
                OperatorRef = new OperatorRefStructure() { Ref = opt.Id, Version = opt.Version },
                Description = service.Description + "(" + routeHeader.Code + ")",
                Name = service.Number,
                PublicCode = service.Number,
                ExternalLineRef = new ExternalObjectRefStructure()
                {
                    Type = ExternalLineRefToRouteCodeType,
                    Value = routeHeader.Code,
                    Ref = opt.Id + ":" + service.Number
                }
            };
        }

        /// <summary>
        /// Example: operator id "ABC" gives id "noc:ABC", with name and public code "ABC".
        /// </summary>
        private Operator GetOperator(GARLELIO.Services.Data.Entities.Service service)
        {

            return new Operator()
            {
                Id = "noc:" + service.OperatorId,
                Version = AnyVersion,
                Name = service.OperatorId,
                PublicCode = new PrivateCodeStructure()
                {
                    Value = service.OperatorId
                }
            };
        }

        /// <summary>
        /// Gets the selected RouteHeaders with their fares, stops, service and direction.
        /// </summary>
        private List<RouteHeader> GetRouteHeaders(int ptNetworkId, IEnumerable<int> routesIds)
        {
            // Every navigation used later is included here because the context is disposed before
            // the entities are read. The id list is translated into an IN condition.
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.RouteHeaders
                        .Where(routeHeader => routeHeader.PTNetworkId == ptNetworkId && routesIds.Contains(routeHeader.RouteHeaderId))
                        .Include(r => r.FareUserTickets)
                        .Include(r => r.FarePasses)
                        .Include(r => r.Service)
                        .Include(r => r.RouteStops)
                        .Include(r => r.RouteDirection)
                        .Include(r => r.FareUserTickets.Select(x => x.FareCombinations))
                        .ToList();
            }
        }

        /// <summary>
        /// Each stop becomes a point with id "naptStop:" plus its code. The returned map from
        /// database StopId to that id lets GetFareUserTickets reference these points.
        /// </summary>
        private (List<ScheduledStopPoint>, Dictionary<int, string>) GetScheduledStopPoints(IEnumerable<Stop> stops)
        {
            Dictionary<int, string> stopIdToScheduledStopId = new Dictionary<int, string>();
            List<ScheduledStopPoint> scheduleStops = new List<ScheduledStopPoint>();
            foreach (var stop in stops)
            {
                var scheduleStop = new ScheduledStopPoint()
                {
                    Id = "naptStop:" + stop.Code,
                    NameSuffix = "opp",
                    Version = AnyVersion,
                    Name = stop.Name,
                    PublicCode = new PrivateCodeStructure()
                    {
                        Value = stop.Code
                    }
                };
                // Throws if the same StopId occurs twice, which the Distinct in Export prevents.
                stopIdToScheduledStopId.Add(stop.StopId, scheduleStop.Id);
                scheduleStops.Add(scheduleStop);
            }

            return (scheduleStops, stopIdToScheduledStopId);
        }

        /// <summary>
        /// Loads all stops of the network at once, keyed by StopId, so each route needs no further
        /// stop queries.
        /// </summary>
        private Dictionary<int, Stop> GetStops(int ptNetworkId)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.Stops
                   .Where(s => s.PTNetworkId == ptNetworkId)
                   .ToDictionary(s => s.StopId);
            }
        }

        private string RemoveInvalidPathChar(string input)
        {
            // Each invalid character is replaced in turn across the whole string, e.g. "A/B"
            // becomes "A B".
            return _invalidChars.Aggregate(input, (current, invalidChar) => current.Replace(invalidChar, ' '));
        }
    }
}
