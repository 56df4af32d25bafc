/*
 * Holds the cost and ThinkGeo multiline path for travelling from one route stop to another.
 */
using ThinkGeo.Core;

namespace Core.Contract.Spitfire
{
    public class RouteStopDistanceContract
    {
        public int OriginRouteStopId { get; set; }
        public int DestinationRouteStopId { get; set; }
        public double Cost { get; set; }
        public MultilineShape Shape { get; set; }
    }
}
