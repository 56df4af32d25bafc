/*
 * Carries features, origins and stops keyed by id, the result array and two timing values. It is a
 * struct holding references, so copies share the same collections.
 */
using Basemap.IO.Contract.CIF.Lite;
using PointMap.Geometry;
using Spitfire.Contract;
using System.Collections.Generic;

namespace Core.Service.Spitfire.PTAL
{
    public struct PTALPassParameter
    {
        public Dictionary<string, BasemapFeature> Features { get; set; }
        public Dictionary<int, BasemapPoint> Origins { get; set; }
        public long PreProcessingTime { get; set; }

        public long ProcessingTime { get; set; }

        public MDResult[] Results { get; set; }

        public Dictionary<int, Stop> Stops { get; set; }
    }
}
