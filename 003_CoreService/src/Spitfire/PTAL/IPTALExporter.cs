/*
 * Declares the services used for a PTAL run: a result exporter, a metadata exporter and a database
 * reader. The result exporter writes one index per origin and records the run's extent and grid
 * size before it is finished. The metadata exporter takes export items one at a time and is then
 * finished. The database reader supplies features, origins, stops and stop frequencies, most of
 * which can be limited to an extent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Interfaces.StopFrequency;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire.PTAL
{
    public interface IExportPTALResult : IHeaderedService
    {
        PTALResultHeaders PTALResultHeader { get; }
        void Finish(CancellationToken cancellationToken = default);
        void UpdateExtentAndGridSize(string extent, int gridSize);
        /// <summary>
        /// Each call records the computed PTAL index for the given origin id.
        /// </summary>
        void Write(int originId, double index, CancellationToken cancellationToken = default);
    }

    public interface IExportPTALMetaData
    {
        void Finish();

        void Write(PTALExportItem ptalExportItem);
    }

    public interface IPTALCalculationDatabaseService
    {
        double GetDuration();

        Dictionary<string, global::Spitfire.Contract.BasemapFeature> GetFeatures(Microsoft.SqlServer.Types.SqlGeometry extent = null);
        Dictionary<int, PointMap.Geometry.BasemapPoint> GetOrigins(Microsoft.SqlServer.Types.SqlGeometry extent = null);
        Tuple<ThinkGeo.Core.RectangleShape,int> GetOriginsBoundingBox(CancellationToken cancellationToken = default);
        int GetOriginsGridSize(CancellationToken cancellationToken = default);

        Dictionary<int, Basemap.IO.Contract.CIF.Lite.Stop> GetStops(Microsoft.SqlServer.Types.SqlGeometry extent = null);

        IDictionary<int, IList<PTALStopFrequencyItem>> GetStopsFrequency(ThinkGeo.Core.RectangleShape extent, CancellationToken cancellationToken = default);
    }
}
