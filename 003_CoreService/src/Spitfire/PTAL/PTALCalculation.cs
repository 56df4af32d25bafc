/*
 * Computes a walk-based accessibility index and its band for every origin point in the database's
 * origins extent. It works as a three-stage pipeline linked by two concurrent queues.
 * PTALPreProcessing cuts the origins bounding box into square cells and queues each cell's
 * origins, nearby stops and road features. PTALProcessing runs a Dijkstra walk search for each
 * queued pass on a pool task, and PTALPostProcessing, on the calling thread, turns each result
 * into per-origin scores and exports them. The stages hand over through the queues, the finish
 * flags, the shared error field and _stopFrequencyExtent, and StartCalculation returns only when
 * the last stage ends.
 */
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.StopFrequency;
using Microsoft.SqlServer.Types;
using PointMap;
using PointMap.Geometry;
using Spitfire.Contract;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARLELIO.Services.Data.Contract.Entities;
using ThinkGeo.Core;
using Basemap.IO.Contract.CIF.Lite;

#pragma warning disable CA1416 // This call site is reachable on all platforms. 'ThinkGeo.Core.RectangleShape.GetWellKnownText()' is unsupported on: 'ios', 'maccatalyst', 'tvos'

namespace Core.Service.Spitfire.PTAL
{
    public class PTALCalculation
    {
        /// <summary>
        /// Serves both as the queue length above which pre-processing pauses and as the polling
        /// sleep, in milliseconds, of the two consumer loops.
        /// </summary>
        private const int PassParametersBuffer = 100;

        private readonly IPTALCalculationDatabaseService _calculationDatabaseService;

        private readonly PTALCalculationOption _calculationOption;
        private readonly RoadCalculationParams _calculationParams;
        private readonly int _maxStopDistance;

        private readonly IExportPTALMetaData _metaDataExport;
        private readonly ConcurrentQueue<PTALPassParameter> _ptalQueue = new ConcurrentQueue<PTALPassParameter>();
        private readonly ConcurrentQueue<PTALPassParameter> _ptalResultQueue = new ConcurrentQueue<PTALPassParameter>();
        private readonly List<string> _ptalTime = new List<string> { };
        private readonly IExportPTALResult _resultExport;

        /// <summary>
        /// Bounds how many walk-distance tasks run at once. Its count is MaxNumberOfThread minus
        /// three (8 gives 5), which leaves threads for the three stage loops.
        /// </summary>
        private readonly Semaphore _semaphore;
        private int _numberOfItems;
        /// <summary>
        /// Set when pre-processing ends, whether normally or by fault. Together with an empty
        /// _ptalQueue, it ends the processing loop.
        /// </summary>
        private bool _preProcessingFinish;
        /// <summary>
        /// Set only after every walk task has finished, so post-processing may stop once the result
        /// queue is also empty.
        /// </summary>
        private bool _processingFinish;
        /// <summary>
        /// Holds a fault captured by a StartCalculation continuation. The polling loops rethrow it,
        /// so a background failure ends the run instead of leaving the consumer waiting.
        /// </summary>
        private volatile Exception _backgroundError;
        /// <summary>
        /// Keyed by stop id and loaded once by post-processing before any pass is scored. Stops
        /// absent from it add nothing to an origin's index.
        /// </summary>
        private IDictionary<int, IList<PTALStopFrequencyItem>> _stopFrequency;

        /// <summary>
        /// Stays null until pre-processing has read the origins bounding box. Post-processing polls
        /// for it before loading stop frequencies.
        /// </summary>
        private RectangleShape _stopFrequencyExtent;


        public PTALCalculation(
                    PTALCalculationOption calculationOption,
                    IPTALCalculationDatabaseService calculationDatabaseService,
                    IExportPTALResult exportPTALResult = null,
                    IExportPTALMetaData metaDataExport = null
            )
        {
            _resultExport = exportPTALResult;
            _metaDataExport = metaDataExport;
            _calculationOption = calculationOption;
            // The largest per-vehicle catchment bounds the walk search, and each vehicle's own
            // limit is applied later per stop-frequency item. An empty dictionary makes Max throw.
            _maxStopDistance = calculationOption.VehicleDistanceCatchment.Max((dc) => dc.Value);
            _calculationDatabaseService = calculationDatabaseService;
            _calculationParams = new RoadCalculationParams
            {
                AccessibilityType = AccessibilityType.OnlyRoadMatrixWithPedestrian,
                CalculationType = CalculationType.Both,
                DistanceCatchment = _maxStopDistance,
                WalkSpeed = calculationOption.WalkSpeedWhenNotOnNetwork,
                WalkVarianceWhenNotOnNetwork = calculationOption.WalkVarianceWhenNotOnNetwork,
                NormalizeRoads = calculationOption.NormalizeRoads
            };


            // These are static, so they are shared by every instance. They are set here, before
            // the thread-count check can throw.
            PTALCalculatingAccessibilityIndexItem.VehicleTimeReliability = calculationOption.VehicleTimeReliability;
            PTALCalculatingAccessibilityIndexItem.Duration = calculationDatabaseService.GetDuration();
            if (_calculationOption.MaxNumberOfThread < 3)
            {
                throw new ArgumentException("Minimum MaxNumberOfThread is 3");
            }

            _semaphore = new Semaphore(_calculationOption.MaxNumberOfThread - 3, _calculationOption.MaxNumberOfThread - 3);
        }

        public event EventHandler<double> ProgressChange;

        private static double Pow2(double x)
        {
            return x * x;
        }

        /// <summary>
        /// Turns one pass's walk results into one export per origin. Each result has the grid
        /// origin as DestinationId and the stop as OriginId, because the walk search runs from
        /// stops to origins. Origins with no reachable stop are exported first with a zero total.
        /// </summary>
        private void CalculatePTAL(PTALPassParameter ptalParameter, CancellationToken cancellationToken = default)
        {
            var resultDictionary = ptalParameter.Results
                .OrderByDescending(s => s.DestinationId)
                .GroupBy(s => s.DestinationId)
                .ToDictionary(s => s.Key, s => s.ToList());
            foreach (
                var originsKey in ptalParameter.Origins.Keys.Where(originsKey => !resultDictionary.ContainsKey(originsKey))
            )
            {
                cancellationToken.ThrowIfCancellationRequested();
                Export(new PTALExportItem
                {
                    Origin = ptalParameter.Origins[originsKey],
                    AccessibilityIndexItems = new Dictionary<VehicleType, List<PTALCalculatingAccessibilityIndexItem>>(),
                    TotalAccessibilityIndex = 0
                }, cancellationToken);
            }

            foreach (var destId in resultDictionary.Keys)
            {
                var accessibilityIndexResults = new List<PTALCalculatingAccessibilityIndexItem>();
                var origin = ptalParameter.Origins[destId];
                foreach (var ptalParameterResult in resultDictionary[destId])
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Stops without frequency data are skipped, so only stops with service
                    // contribute.
                    if (!_stopFrequency.ContainsKey(ptalParameterResult.OriginId))
                    {
                        continue;
                    }

                    var currentStop = ptalParameter.Stops[ptalParameterResult.OriginId];
                    // Keeps the services whose own vehicle catchment covers the walk distance. For
                    // example, a stop 700 away keeps rail items under a 960 catchment but drops
                    // bus items under 640. Every VehicleType met here must be a key of
                    // VehicleDistanceCatchment, or the indexer throws.
                    var stopFrequencyItems = _stopFrequency[ptalParameterResult.OriginId].Where(sf => ptalParameterResult.TotalJourneyDistance <= _calculationOption.VehicleDistanceCatchment[sf.VehicleType]).ToList();
                    accessibilityIndexResults.AddRange(stopFrequencyItems.Select(ptalStopFrequencyItem => new PTALCalculatingAccessibilityIndexItem
                    {
                        Origin = origin,
                        Stop = currentStop,
                        StopFrequency = ptalStopFrequencyItem.StopFrequency,
                        ServiceId = ptalStopFrequencyItem.ServiceId,
                        VehicleType = ptalStopFrequencyItem.VehicleType,
                        RouteHeaderId = ptalStopFrequencyItem.RouteHeaderId,
                        Distance = ptalParameterResult.TotalJourneyDistance,
                        WalkTime = ptalParameterResult.TotalJourneyTime / 60f
                    }));
                }

                // Leaves one item per route header, the one at the nearest stop, so a route
                // passing several reachable stops is counted once.
                accessibilityIndexResults = RemoveServiceServerMoreThanOneStop(accessibilityIndexResults);
                var accessibilityIndexItems = accessibilityIndexResults
                    .GroupBy(p => p.VehicleType)
                    .ToDictionary(s => s.Key, s => s.ToList());

                // Within each vehicle type, only the item with the highest EDF gets weight 1; the
                // rest keep the Weight they were created with.
                foreach (var list in accessibilityIndexItems.Values)
                {
                    var item = list.MaxBy(p => p.EDF);
                    item.Weight = 1;
                }

                // The total is the plain sum of AccessibilityIndex over all vehicle types. Setting
                // it also sets the PTAL band on the export item.
                Export(new PTALExportItem
                {
                    Origin = origin,
                    AccessibilityIndexItems = accessibilityIndexItems,
                    TotalAccessibilityIndex = accessibilityIndexItems.SelectMany(s => s.Value).Sum(s => s.AccessibilityIndex)
                }, cancellationToken);
            }
        }

        /// <summary>
        /// Either writer may be null, which makes that output optional. The result writer receives
        /// the origin id negated.
        /// </summary>
        private void Export(PTALExportItem exportItem, CancellationToken cancellationToken = default)
        {
            _metaDataExport?.Write(exportItem);
            _resultExport?.Write(-exportItem.Origin.Id, exportItem.TotalAccessibilityIndex, cancellationToken);
        }

        /// <summary>
        /// Returns walk results from the stops to each origin, limited to DistanceCatchment. Empty
        /// features or stops give an empty array without building a graph.
        /// </summary>
        private MDResult[] PointToPointsWalkDistance(RoadCalculationParams cp, Dictionary<string, BasemapFeature> features, List<BasemapPoint> stops, List<BasemapPoint> origins,
            CancellationToken cancellationToken = default)
        {
            if (features.Count == 0 || stops.Count == 0)
            {
                return Array.Empty<MDResult>();
            }
            var dijkstra = new DijkstraPTAL();
            cp.Features = features;
            cp.Destinations = origins;
            cp.Origins = stops;
            // Stops become the search origins and grid origins become its destinations. This
            // straight-line prefilter gives each origin only the stops inside the catchment as
            // sources, so the search does not start from every stop.
            var neighboursStops = FindNearestPoints(origins, stops, cp.DistanceCatchment);
            var pointToPointResult = new List<MDResult>();
            var graph = dijkstra.MakeGraph(cp, features, stops.ToList(), origins.ToList(), cancellationToken);
            origins.ForEach(o =>
            {
                var result = dijkstra.Calculate(graph, neighboursStops[o.Id], new List<BasemapPoint> { o });
                // The network distance can exceed the straight-line distance, so results are
                // filtered again with the same strict limit.
                var filteredResults = result
                        .Where(r => r.TotalJourneyDistance < cp.DistanceCatchment)
                        .ToArray()
                    ;
                pointToPointResult.AddRange(filteredResults);
            });

            return pointToPointResult.ToArray();
        }

        /// <summary>
        /// Consumer stage, run on the calling thread. When getOutput is false it returns null
        /// instead of collecting raw results.
        /// </summary>
        private List<MDResult> PTALPostProcessing(bool getOutput, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = getOutput ? new List<MDResult>(5000) : null;
                // Waits for pre-processing to publish the extent, rethrowing any background fault
                // and honouring cancellation while polling.
                while (_stopFrequencyExtent == null)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (_backgroundError != null) throw _backgroundError;
                    Thread.Sleep(PassParametersBuffer);

                }

                _stopFrequency = _calculationDatabaseService.GetStopsFrequency(_stopFrequencyExtent, cancellationToken);
                var count = 0;
                // Runs until processing has finished and the result queue is drained. Checking the
                // count as well keeps results queued just before the flag was set from being
                // dropped.
                while (!_processingFinish || _ptalResultQueue.Count != 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (_backgroundError != null) throw _backgroundError;
                    if (_ptalResultQueue.Count == 0)
                    {
                        Thread.Sleep(PassParametersBuffer);
                        continue;
                    }

                    // A failed dequeue just repeats the loop.
                    if (!_ptalResultQueue.TryDequeue(out var currentPassParameter))
                    {
                        continue;
                    }

                    CalculatePTAL(currentPassParameter, cancellationToken);
                    result?.AddRange(currentPassParameter.Results);
                    if (_calculationOption.IsLoggingCalculationTime)
                    {
                        _ptalTime.Add(
                            $"{currentPassParameter.Features.Count}, {currentPassParameter.Stops.Count}, {currentPassParameter.PreProcessingTime}, {currentPassParameter.ProcessingTime}");
                    }

                    // Progress is the number of origins scored over the total from the
                    // bounding-box query; for example, 250 of 1000 origins reports 25.
                    count += currentPassParameter.Origins.Count;
                    OnProgressChange((count * 100d) / _numberOfItems);
                }

                // Rechecked after the loop, since a fault can be recorded after the last poll, and
                // before the exporters are finished.
                if (_backgroundError != null) throw _backgroundError;

                if (_calculationOption.IsLoggingCalculationTime)
                {
                    // The timing log is written once, with one line per pass: feature count, stop
                    // count, then pre-processing and processing milliseconds.
                    File.WriteAllLines(_calculationOption.CalculationTimeLogFileAddress, _ptalTime);
                }

                _metaDataExport?.Finish();
                _resultExport?.Finish(cancellationToken);
                return result;
            }
            catch (OperationCanceledException)
            {
                // On cancellation, the partly written result header is marked deleted before the
                // exception continues. Other exceptions leave it as it is.
                _resultExport?.SetStatus(RowStatus.Deleted, _resultExport.PTALResultHeader.PTALResultHeaderId);
                throw;
            }
        }

        /// <summary>
        /// Middle stage. Passes with no features or stops skip the walk search and go straight to
        /// the result queue with empty results. Other passes run on a pool task once the semaphore
        /// admits them.
        /// </summary>
        private void PTALProcessing(CancellationToken cancellationToken = default)
        {
            var tasks = new List<Task>();
            while (!_preProcessingFinish || _ptalQueue.Count != 0)
            {
                // Cancellation stops this loop from taking new passes, but it still waits below
                // for tasks already started.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                if (_ptalQueue.Count == 0)
                {
                    Thread.Sleep(PassParametersBuffer);
                    continue;
                }

                if (!_ptalQueue.TryDequeue(out var parameter))
                {
                    continue;
                }

                if (parameter.Features.Count == 0 || parameter.Stops.Count == 0)
                {
                    parameter.Results = Array.Empty<MDResult>();
                    _ptalResultQueue.Enqueue(parameter);
                }
                else
                {
                    // Blocks this loop until a slot is free, so no more searches run at once than
                    // the semaphore's count.
                    _semaphore.WaitOne();
                    tasks.Add(Task.Run(() =>
                    {
                        try
                        {
                            var sw = Stopwatch.StartNew();
                            parameter.Results = PointToPointsWalkDistance(_calculationParams, parameter.Features,
                                ((IEnumerable<BasemapPoint>)parameter.Stops.Values).Cast<BasemapPoint>().ToList(),
                                parameter.Origins.Values.ToList());
                            sw.Stop();
                            parameter.ProcessingTime = sw.ElapsedMilliseconds;
                            _ptalResultQueue.Enqueue(parameter);
                        }
                        finally
                        {
                            // Released in finally so a failing search still frees its slot. Its
                            // exception stays in the task and surfaces at Task.WaitAll.
                            _semaphore.Release();
                        }
                    }));
                }
            }

            // _processingFinish is set only after every started task has ended, which
            // post-processing relies on to stop.
            Task.WaitAll(tasks.ToArray());
            _processingFinish = true;
        }

        protected virtual void OnProgressChange(double e)
        {
            ProgressChange?.Invoke(this, e);
        }


        /// <summary>
        /// For each point, lists the stops strictly within the given straight-line distance,
        /// comparing squared distances to avoid a square root. With 960 the limit is 921600, and a
        /// stop offset by 600 and 700 gives 850000, so it is kept. Point ids must be unique or Add
        /// throws.
        /// </summary>
        public Dictionary<int, List<BasemapPoint>> FindNearestPoints(List<BasemapPoint> points, List<BasemapPoint> stops,
            int maxExternalConnectionDistance)
        {
            var result = new Dictionary<int, List<BasemapPoint>>();

            var powDistance2 = Pow2(maxExternalConnectionDistance);
            points.ForEach(point =>
            {
                var nearestStop = stops.Where(s =>
                {
                    var pow1 = Pow2(s.XCoord - point.XCoord);
                    var pow2 = Pow2(s.YCoord - point.YCoord);
                    return pow1 + pow2 < powDistance2;
                }).ToList();

                result.Add(point.Id, nearestStop);
            });

            return result;
        }

        /// <summary>
        /// Producer stage. It walks the origins bounding box in cells of SqrtOfOriginsBuffer times
        /// the origins grid size (for example 10 × 100 = 1000 per side) and queues one pass per
        /// cell that has origins.
        /// </summary>
        public void PTALPreProcessing(CancellationToken cancellationToken = default)
        {
            var expandExtentRatio = 1.2;
            var originsGridSize = _calculationDatabaseService.GetOriginsGridSize();
            var (boundingBox, numberOfItems) = _calculationDatabaseService.GetOriginsBoundingBox();
            var gridSize = originsGridSize;

            // Published before the grid walk, so post-processing can load stop frequencies for the
            // whole area while cells are still being queued. The margin is 1.2 times the largest
            // catchment, for example 1152 for 960.
            _stopFrequencyExtent = boundingBox.ExpandExtent(expandExtentRatio * _maxStopDistance);
            _numberOfItems = numberOfItems;


            _resultExport?.UpdateExtentAndGridSize(boundingBox.GetWellKnownText(), gridSize);


            var gridSizeToShow = _calculationOption.SqrtOfOriginsBuffer * gridSize;

            var addedOrigins = new HashSet<int>();
            // Removes from a cell's origins any id already queued by an earlier cell. Each origin
            // is then scored only once, even if the queries for neighbouring cells both return it.
            void CheckForDuplicatedOrigins(Dictionary<int, BasemapPoint> origins)
            {
                var duplicate = new HashSet<int>();
                foreach (var item in origins)
                {
                    if (addedOrigins.TryGetValue(item.Key, out var j))
                    {
                        duplicate.Add(j);
                    }
                    else
                    {
                        addedOrigins.Add(item.Key);
                    }
                }

                if (duplicate.Any())
                {
                    foreach (var d in duplicate)
                    {
                        origins.Remove(d);
                    }
                }
            }
            for (var x = boundingBox.LowerLeftPoint.X;
                     x <= boundingBox.UpperRightPoint.X;
                     x += gridSizeToShow)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }


                for (var y = boundingBox.LowerLeftPoint.Y;
                    y <= boundingBox.UpperRightPoint.Y;
                    y += gridSizeToShow)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }


                    // Throttles by waiting while more than 100 passes are queued for processing.
                    while (_ptalQueue.Count > PassParametersBuffer)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        Thread.Sleep(200);
                    }


                    var sw = Stopwatch.StartNew();
                    // RectangleShape takes min x, max y, max x, min y, so each cell spans
                    // gridSizeToShow from x and y, shifted down and left by one unit.
                    var originsRectangle = new RectangleShape(
                        x - 1, y + gridSizeToShow - 1,
                        x + gridSizeToShow - 1, y - 1
                    ).GetWellKnownText().ToSqlGeometry();
                    var origins = _calculationDatabaseService.GetOrigins(originsRectangle);

                    if (origins.Count == 0)
                    {
                        continue;
                    }
                    CheckForDuplicatedOrigins(origins);

                    // Stops and features are read for the origins' own bounding box, grown by the
                    // same margin, so stops within walking range of edge origins are included.
                    var queryExtent = origins.Values.ToList().GetBoundingBox(expandExtentRatio * _maxStopDistance);

                    var queryExtentGeometry = queryExtent.GetWellKnownText().ToSqlGeometry();
                    var featuresFitScreenRectangle = new Dictionary<string, BasemapFeature>();
                    var stopsDictionary =
                        _calculationDatabaseService.GetStops(queryExtentGeometry);

                    // Features are loaded only when the cell has stops. Otherwise the pass keeps
                    // an empty dictionary and processing skips its search.
                    if (stopsDictionary.Count != 0)
                    {
                        featuresFitScreenRectangle =
                            _calculationDatabaseService.GetFeatures(queryExtentGeometry);
                    }

                    var p = new PTALPassParameter
                    {
                        Origins = origins,
                        Stops = stopsDictionary,
                        Features = featuresFitScreenRectangle,
                        PreProcessingTime = sw.ElapsedMilliseconds
                    };

                    _ptalQueue.Enqueue(p);
                }
            }

            // Also set after cancellation, which lets the processing loop drain and end.
            _preProcessingFinish = true;
        }


        /// <summary>
        /// Runs pre-processing and processing on pool tasks and post-processing on the calling
        /// thread, blocking until results are exported. A faulting producer also sets
        /// _preProcessingFinish so the processing loop can end. Faults in either task are stored
        /// and rethrown by post-processing.
        /// </summary>
        public List<MDResult> StartCalculation(bool getOutput = false)
        {
            Task.Run(() => PTALPreProcessing()).ContinueWith(t =>
            {
                _backgroundError = t.Exception;
                _preProcessingFinish = true;
            }, TaskContinuationOptions.OnlyOnFaulted);

            Task.Run(() => PTALProcessing()).ContinueWith(t => _backgroundError = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
            return PTALPostProcessing(getOutput);
        }


        /// <summary>
        /// Same pipeline, with the token passed to every stage.
        /// </summary>
        public List<MDResult> StartCalculation(bool getOutput, CancellationToken cancellationToken)
        {
            Task.Run(() => PTALPreProcessing(cancellationToken)).ContinueWith(t =>
            {
                _backgroundError = t.Exception;
                _preProcessingFinish = true;
            }, TaskContinuationOptions.OnlyOnFaulted);

            Task.Run(() => PTALProcessing(cancellationToken)).ContinueWith(t => _backgroundError = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
            return PTALPostProcessing(getOutput, cancellationToken);
        }

        /// <summary>
        /// Removes the service server more than one stop.
        /// </summary>
        /// <param name="accessibilityIndexItems">The accessibility index items.</param>
        /// <returns></returns>
        private List<PTALCalculatingAccessibilityIndexItem> RemoveServiceServerMoreThanOneStop(List<PTALCalculatingAccessibilityIndexItem> accessibilityIndexItems)
        {
            // For each route header, keeps the item from the nearest stop; a route seen at 300 and
            // 500 keeps the 300 item. The list comes back ordered by EDF, highest first.
            return accessibilityIndexItems
                .GroupBy(a => a.RouteHeaderId)
                .Select(a => a.MinBy(x => x.Distance)).OrderByDescending(a => a.EDF)
                .ToList();
        }
    }
}
