/*
 * Extends TripHeader with the identifier of the service it belongs to.
 */
namespace Core.Contract.Interfaces.StopFrequency
{
    using Basemap.IO.Contract.CIF.Lite;

    public class TripHeaderWithService : TripHeader
    {
        public int ServiceId { get; set; }
    }
}
