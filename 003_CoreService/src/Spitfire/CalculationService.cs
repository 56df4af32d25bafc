/*
 * Builds result headers for finished calculations, writes one CSV path report per
 * origin–destination result, and keeps batch calculation option sources per project in an XML
 * file. The constructor resolves three services from the static Autofac container, and the header
 * and report methods use them. SaveODPathReport cleans road or public transport route items, adds
 * interchange rows for non-Raptor results through AddInterchangeStops, and names each file with
 * CreatePathFilename. LoadOptionSource, SaveOptionSource and RemoveOptionSource each read the
 * whole XML file into a dictionary, change it, and write all of it back, so nothing is cached
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AutoMapper;
using Core.Common;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Properties;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Sources;
using PointMap;
using PointMap.Geometry;
using Spitfire.Contract;
using Basemap.IO.Core.Extensions;

namespace Core.Service.Spitfire
{
    public class CalculationService : ICalculationService
    {
        /// <summary>
        /// Set once in the constructor; the header and path report methods use them, and the static
        /// batch file methods do not.
        /// </summary>
        private IFileWriterService _fileWriterService;
        private IResultHeaderService _resultHeaderService;
        private IServiceService _serviceService;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CalculationService()
        {
            // Resolving through the static container lets the class be built with no arguments,
            // but the container must be configured before any instance is created.
            _fileWriterService = AutofacDependencyInjector.ResolveService<IFileWriterService>();
            _serviceService = AutofacDependencyInjector.ResolveService<IServiceService>();
            _resultHeaderService = AutofacDependencyInjector.ResolveService<IResultHeaderService>();
        }
        /// <summary>
        /// Adding interchange stops to result route
        /// </summary>
        /// <param name="calculationParams"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static void AddInterchangeStops(ODCalculationOptionSource calculationParams, PTResult result, CancellationToken cancellationToken = default)
        {
            // Only catchment runs get interchange rows, and a route with zero or one item has no
            // adjacent pair to compare.
            if (calculationParams.AccessibilityType != AccessibilityType.Catchment ||
                result.Route.Count <= 1)
            {
                return;
            }
            // Each item is compared with the one before it, and Route.Count is read on every pass
            // because inserting rows makes the list longer.
            for (int i = 1; i < result.Route.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                PTRouteItem prevItem = result.Route[i - 1];
                PTRouteItem currentItem = result.Route[i];
                //don't add in walk segments
                if (currentItem.JourneyType == JourneyType.Walk ||
                    prevItem.JourneyType == JourneyType.Walk)
                {
                    // Walking to or from a stop is not an interchange between two services.
                    continue;
                }
                //skip interchange if current item and previous item have the same service number and journey type because it is not the interchange
                if (currentItem.ServiceNumber == prevItem.ServiceNumber &&
                    currentItem.JourneyType == prevItem.JourneyType)
                {
                    // The same service and journey type means the passenger stays on board.
                    continue;
                }
                //clone current item
                var interchangeItem = currentItem.Clone();
                //modify cutoff time to time until arrive interchange point
                interchangeItem.StopId = currentItem.StopId;
                interchangeItem.StopName = currentItem.StopName;
                // The interchange row marks the moment the previous leg arrives. For example, a
                // previous item with Cumulativetime 10 and InterStopTime 3 gives 13. Its arrival
                // time is the previous item's next-stop arrival, and its departure and next
                // arrival are zeroed.
                interchangeItem.Cumulativetime = prevItem.Cumulativetime + prevItem.InterStopTime;
                interchangeItem.StopArrivalTime = prevItem.NextStopArrivalTime;
                interchangeItem.StopDepartureTime = 0;
                interchangeItem.NextStopArrivalTime = 0;
                // Keeping the previous service number marks this row as leaving the earlier
                // service at the current stop. Insert(i++) places the clone before the current
                // item and moves i past it. With route [A,B,C] and a clone X, the list becomes
                // [A,X,B,C], and the next pass compares B with C.
                interchangeItem.ServiceNumber = prevItem.ServiceNumber;
                //insert to position
                result.Route.Insert(i++, interchangeItem);
            }
            // Rows are renumbered from 1 after the insertions so the Row column stays contiguous
            // in the CSV.
            int row = 1;
            result.Route.ForeachWithCancellation(item => item.Row = row++, cancellationToken);
        }
        private static string CreatePathFilename(IEnumerable<BasemapPoint> origins,
            IEnumerable<BasemapPoint> destinations, Result result)
        {
            //get origin and destination and generate file name
            // format: origin-id_destination-id_coordinate_x_origin-coordinate_y_destination
            //         15601_11323443_648311_86840406.csv
            string filename;
            // If either point is not found, the name falls back to the two ids.
            var origin = origins.FirstOrDefault(o => o.Id == result.OriginId);
            var destination = destinations.FirstOrDefault(o => o.Id == result.DestinationId);
            if (origin != null && destination != null)
            {
                // The name uses the origin's X and the destination's Y, and the int casts drop the
                // fractional part.
                filename = $"{origin.Id}_{destination.Id}_{(int)origin.XCoord}_{ (int)destination.YCoord}.csv";
            }
            else
            {
                filename = $"{result.OriginId}_{result.DestinationId}.csv";
            }
            return filename;
        }

        /// <summary>
        /// Init result header
        /// </summary>
        /// <param name="option"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        public ResultHeaderContract InitiateResultHeader(OriginBaseCalculationOptionSource option, int destinationId,
            IEnumerable<Result> results)
        {
            ResultHeaderContract resultHeader;
            // The branch depends on the runtime type of the option. OD options also copy the speed
            // column, and SelectedSpeedColumn must hold a value, because .Value on an empty
            // nullable throws InvalidOperationException.
            switch (option)
            {
                case ODCalculationOptionSource odOption:
                    //map properties from option
                    resultHeader = Mapper.Map<ResultHeaderContract>(odOption);
                    resultHeader.SpeedColumn = odOption.SelectedSpeedColumn.Value;
                    resultHeader.IsODMatching = odOption.UseODMatching;
                    resultHeader.EnhancedOutput = odOption.EnhancedOutput;
                    break;
                case LACalculationOptionSource laOption:
                    resultHeader = Mapper.Map<ResultHeaderContract>(laOption);
                    break;
                default:
                    // Any option that is neither OD nor LA is rejected here.
                    throw new ArgumentOutOfRangeException();
            }
            // A network id of -1 marks a calculation run without that network.
            resultHeader.PTNetworkId = option.HasPTNetwork ? option.PTNetworkId : -1;
            resultHeader.RoadNetworkId = option.HasRoadNetwork ? option.RoadNetworkId : -1;
            resultHeader.OriginHeaderId = option.OriginHeaderId;
            resultHeader.DestinationHeaderId = destinationId;
            resultHeader.Extent = option.OriginExtent;
            resultHeader.Results = results;
            // The valid range is worked out from each result's (journey time, journey distance)
            // pair together with the option's accessibility type, calculation type, mode and
            // ignore value.
            var minmax = _resultHeaderService.GetMinMaxValidValue(
                resultHeader.Results.Select(r=>new Tuple<double, double>(r.TotalJourneyTime,r.TotalJourneyDistance)).ToList(),
                option.AccessibilityType,
                option.CalculationType,
                option.CalculationMode,
                option.IgnoreValue
                );
            resultHeader.MinValidValue = minmax.Item1;
            resultHeader.MaxValidValue = minmax.Item2;
            // Only Raptor options have a maximum wait time to copy.
            if(option is RaptorCalculationOptionSource raptorSource)
            {
                resultHeader.MaximumWaitTime = raptorSource.MaximumWaitTime;
            }
            return resultHeader;
        }

        /// <summary>
        /// Save results to individual text files with header
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        
        public void SaveODPathReport(OriginBaseCalculationOptionSource option, IEnumerable<BasemapPoint> origins,
            IEnumerable<BasemapPoint> destinations, IEnumerable<Result> results, int ptNetworkId, CancellationToken cancellationToken = default)
        {
            // Only OD options write path reports. The method returns without writing if the folder
            // is empty or missing, or if the save flag is off.
            if (!(option is ODCalculationOptionSource odOption)) return;
            // if folder is null 
            if (String.IsNullOrEmpty(odOption.ODPathFolder) 
                || !Directory.Exists(odOption.ODPathFolder) 
                || !odOption.SaveODPathReport) return;
            // Road routing expects every result to be an MDResult, and Cast throws
            // InvalidCastException on any other type.
            if (option.IsRoadRouting)
            {
                ////if it's road routing, just get mdresult
                foreach (var result in results.Cast<MDResult>().ToList())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var filename = Path.Combine( odOption.ODPathFolder, CreatePathFilename(origins, destinations, result));
                    foreach (var item in result.Route)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // Speed is converted with the configured coefficient and rounded to 2
                        // decimals. The route items are changed in place, so the caller's results
                        // also hold the converted values.
                        item.Speed = Math.Round(item.Speed * Settings.Default.ConvertKMHtoMSCoefficient, 2);
                        item.CumulativeCost = Math.Round(item.CumulativeCost, 2);
                    }
                    _fileWriterService.WriteToText(filename, result.Route.ToCSV().ToString());
                }
            }
            else
            {
                //if it's LA routing, just get ptresult
                //for each pt result save a text file
                var ptResultList = results.Cast<PTResult>().Where(r=>r.Route != null).ToList();
                // Route items from all results are flattened so that service numbers for the
                // distinct trip headers can be fetched in a single call.
                var routeItems = ptResultList.SelectMany(r => r.Route).ToList();
                var tripHeaders = routeItems.Select(r => r.TripHeaderId).Distinct().ToHashSet();
                var tripTimeHeaderToServiceNumber = _serviceService.GetServiceNumberByTripHeaders(ptNetworkId,tripHeaders,cancellationToken);
                // Raptor results keep their walk timings and get no interchange rows.
                var isRaptor = (odOption is RaptorCalculationOptionSource);
                routeItems.ForeachWithCancellation(r =>
                {
                    r.Cumulativetime = Math.Round(r.Cumulativetime, 2);
                    // If a trip header is not in the lookup, the item's existing service number is
                    // kept.
                    r.ServiceNumber = tripTimeHeaderToServiceNumber.ContainsKey(r.TripHeaderId)
                        ? tripTimeHeaderToServiceNumber[r.TripHeaderId]
                        : r.ServiceNumber;
                    //remove service number for Walk segment in LA data
                    if (!isRaptor && r.JourneyType == JourneyType.Walk)
                    {
                        // Non-Raptor walk rows are cleared so they show no service or timetable
                        // times.
                        r.ServiceNumber = "";
                        r.InterStopTime = 0;
                        r.StopArrivalTime = 0;
                        r.StopDepartureTime = 0;
                        r.NextStopArrivalTime = 0;
                    }
                }, cancellationToken);
                // Each result with a route gets its own file, and a file with the same name is
                // written again.
                foreach (var result in ptResultList.WithCancellation(cancellationToken))
                {
                    //adding interchange stops if it's catchment
                    if (!isRaptor)
                    {
                        AddInterchangeStops(odOption, result, cancellationToken);
                    }

                    var filename = Path.Combine( odOption.ODPathFolder, CreatePathFilename(origins, destinations, result));
                    // The anonymous projection fixes which columns the CSV has and their order.
                    // Row values are contiguous after the renumbering done in AddInterchangeStops.
                    _fileWriterService.WriteToText(filename,
                        result.Route.Select(r =>
                                new
                                {
                                    r.Row,
                                    r.JourneyType,
                                    r.Cumulativetime,
                                    r.StopId,
                                    r.StopName,
                                    r.InterStopTime,
                                    r.StopArrivalTime,
                                    r.StopDepartureTime,
                                    r.NextStopArrivalTime,
                                    r.ServiceNumber,
                                    r.Description,
                                    r.XCoord,
                                    r.YCoord
                                }
                            ).ToList().ToCSV().ToString());
                }
            }
        }
        /// <summary>
        /// A missing file gives an empty dictionary. ToDictionary throws ArgumentException if two
        /// projects in the file share a Key.
        /// </summary>
        private static Dictionary<Guid, List<BaseCalculationOptionSource>> LoadBatchCalculationFile()
        {
            try
            {
                var filename = GeneralConfiguration.GetFullApplicationDataFilePath(Settings.Default.BatchCalculationFilename);
                if (!File.Exists(filename)) return new Dictionary<Guid, List<BaseCalculationOptionSource>>();
                return ((List<Project>)new List<Project>().ImportFromXML(filename, typeof(List<Project>)))
                    .ToDictionary(s => s.Key, s => s.CalculationOptionSources);
            }
            catch (InvalidOperationException e)
            {
                // Only XML deserialisation failures are recovered from. Any other
                // InvalidOperationException is rethrown.
                if (e.Source != @"System.Xml")
                {
                    throw;
                }
                // Recovery overwrites the file with an empty project list, so every stored option
                // source is discarded, and then reads the file again.
                SaveBatchCalculationFile(new Dictionary<Guid, List<BaseCalculationOptionSource>>());
                return LoadBatchCalculationFile();
            }
        }
        private static void SaveBatchCalculationFile(Dictionary<Guid, List<BaseCalculationOptionSource>> projects)
        {
            var filename = GeneralConfiguration.GetFullApplicationDataFilePath(Settings.Default.BatchCalculationFilename);
            // Each dictionary entry is wrapped in a Project, because the file holds a serialised
            // List<Project>.
            projects.Select(p => new Project {Key = p.Key, CalculationOptionSources = p.Value}).ToList().SaveAsXML(typeof(List<Project>), filename);
        }
        public IEnumerable<BaseCalculationOptionSource> LoadOptionSource(Guid projectId)
        {
            var projects = LoadBatchCalculationFile();
            // An unknown project gives a new empty list that is not stored.
            if (!projects.ContainsKey(projectId)) return new List<BaseCalculationOptionSource>();
            // The list belongs to a dictionary freshly loaded for this call, so changes the caller
            // makes to it are not saved.
            return projects[projectId];
        }
        public void RemoveOptionSource(Guid projectId, Guid sourceId)
        {
            var projects = LoadBatchCalculationFile();
            if (!projects.ContainsKey(projectId)) return;
            // SingleOrDefault throws InvalidOperationException if more than one source in the
            // project has this Id.
            var source = projects[projectId].SingleOrDefault(o => o.Id == sourceId);
            if (source == null) return;
            projects[projectId].Remove(source);
            SaveBatchCalculationFile(projects);
        }
        public void SaveOptionSource(Guid projectId, BaseCalculationOptionSource optionSource)
        {
            var projects = LoadBatchCalculationFile();
            if (projects.ContainsKey(projectId))
            {
                // Nothing checks for an existing source with the same Id, so each save appends
                // another entry.
                projects[projectId].Add(optionSource);
            }
            else
            {
                projects.Add(projectId, new List<BaseCalculationOptionSource>{optionSource});
            }
            SaveBatchCalculationFile(projects);
        }
        /// <summary>
        /// Pairs a project key, written as an XML attribute, with its option sources, as the
        /// serialised shape of the batch file.
        /// </summary>
        public class Project
        {
            public List<BaseCalculationOptionSource> CalculationOptionSources { get; set; }
            [System.Xml.Serialization.XmlAttribute]
            public Guid Key { get; set; }
        }
    }
}
