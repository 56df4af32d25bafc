/*
 * Extends TripTime with the identifiers of the service, route header and route stop it belongs to.
 */
namespace Core.Contract.AccessionReader
{
    using Basemap.IO.Contract.CIF.Lite;

    public class AccessionTripTime : TripTime
    {
        public int ServiceId { get; set; }

        public int RouteHeaderId { get; set; }

        public int RouteStopId { get; set; }
    }
}
