/*
 * Extends RouteStop with the identifier of its service.
 */
using Basemap.IO.Contract.CIF.Lite;

namespace Core.Contract.AccessionReader
{
    public class RouteVariantCluster : RouteStop
    {
        public int ServiceId { get; set; }
    }
}
