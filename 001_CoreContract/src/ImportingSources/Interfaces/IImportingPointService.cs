/*
 * Turns geocoder arguments into an IDataSource holding a path line.
 */
using Core.Contract.Interfaces;

namespace Core.Contract.ImportingSources.Interfaces
{
    public interface IImportingPointService
    {
        IDataSource GeneratePathLine(IGeoCoder.GeocoderArgs pointBaseSource);

    }
}
