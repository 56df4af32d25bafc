/*
 * Wraps MultipleDestinationDijkstra for the accessibility calculation, passing fixed extra
 * arguments to both calls. MakeGraph builds the DijkstraGraph from road parameters, features,
 * origins and destinations, and Calculate then runs the shortest-path search over that graph.
 */
using Spitfire.Contract;
using System.Collections.Concurrent;
using System.Threading;
using PointMap.Geometry;
using System.Collections.Generic;
using PointMap.Delegates;

namespace Core.Service.Spitfire.PTAL
{
    public class DijkstraPTAL
    {
        public IEnumerable<MDResult> Calculate(DijkstraGraph graph, IList<BasemapPoint> origins, IList<BasemapPoint> destinations)
        {
            // A default token can never be cancelled, so this run always goes to completion.
            return MultipleDestinationDijkstra.MultiThreadCalc(graph, origins, destinations, null, true, default(CancellationToken));
        }

        public DijkstraGraph MakeGraph(RoadCalculationParams cp,
           Dictionary<string, BasemapFeature> features,
           List<BasemapPoint> origins,
           List<BasemapPoint> destinations,
           CancellationToken cancellationToken = default)
        {
            return MultipleDestinationDijkstra.MakeGraph(cp, features, origins, destinations, null, false, 0, 50, cancellationToken);
        }
    }
}
