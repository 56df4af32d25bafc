/*
 * Declares an asynchronous, cancellable geocoder that is also a data processor, with a display
 * name and a chosen return type. The using alias lets IGeoCoder name the type that holds the
 * argument and result classes.
 */
using Core.Common.Enumerations;
using Core.Contract.Params;
using System.Threading;
using System.Threading.Tasks;

using IGeoCoder = Core.Contract.IGeoCoder;

namespace Core.Contract.Interfaces
{
    public interface IGeocoder : IDataProcessor
    {
        string DisplayName { get; set; }

        GeocodeType ReturnType { get; set; }

        Task<IGeoCoder.GeocoderCompletedArgs> Process(IGeoCoder.GeocoderArgs args, CancellationToken cancellationToken);
    }
}
