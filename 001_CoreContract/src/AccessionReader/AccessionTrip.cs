/*
 * Extends TripHeader with the identifier of its service.
 */
namespace Core.Contract.AccessionReader
{
    using Basemap.IO.Contract.CIF.Lite;

    public class AccessionTrip : TripHeader
    {
        public int ServiceId { get; set; }
    }
}
