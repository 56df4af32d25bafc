/*
 * Declares persistence of calculation option sources for each project Guid, and the saving of
 * origin-destination path reports. SaveODPathReport takes the option, the origin and destination
 * points, the calculation results and the network id. InitiateResultHeader builds a result header
 * contract from an option, a destination id and the results.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Spitfire;
using PointMap.Geometry;
using Spitfire.Contract;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface ICalculationService
    {
        void SaveOptionSource(Guid projectId, BaseCalculationOptionSource sources);

        void RemoveOptionSource(Guid projectId, Guid sourceId);

        IEnumerable<BaseCalculationOptionSource> LoadOptionSource(Guid projectId);

        void SaveODPathReport(OriginBaseCalculationOptionSource option, IEnumerable<BasemapPoint> origins, IEnumerable<BasemapPoint> destinations, IEnumerable<Result> results, int ptNetworkId, CancellationToken cancellationToken = default(CancellationToken));

        ResultHeaderContract InitiateResultHeader(OriginBaseCalculationOptionSource option, int destinationId, IEnumerable<Result> results);
    }
}
