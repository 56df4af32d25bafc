/*
 * Reads the inputs of a PTAL calculation from the active project's SQL Server database, scoped by
 * the ids, weekday and time window in a PTALDatabaseServiceItem. It returns road links, origin
 * points, stops, the origins' extent and count, and an approximate spacing between origins. Each
 * query method opens and disposes its own connection from DbConnectionFactory, so no call order is
 * required. Links, origins and stops can be restricted to rows whose Location intersects an
 * optional geometry, sent as a Geometry-typed parameter. Stop frequencies are delegated to
 * IStopFrequencyService with the same network, day and times.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Data.SqlClient;
using System.Threading;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enum;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.StopFrequency;
using Microsoft.SqlServer.Types;
using PointMap.Geometry;
using Spitfire.Contract;
using Spitfire.Engine.PTAL.Interfaces;
using ThinkGeo.Core;

#endregion

namespace Core.Service.Spitfire.PTAL
{
    public class PTALCalculationDatabaseService : BaseService, IPTALCalculationDatabaseService
    {
        #region Properties

        /// <summary>
        /// The ids from this item are written into the SQL text as integers, while the optional
        /// geometry always travels as a parameter.
        /// </summary>
        private readonly PTALDatabaseServiceItem _databaseServiceOption;

        private readonly IStopFrequencyService _stopFrequencyService;

        #endregion

        #region Constructor

        public PTALCalculationDatabaseService(PTALDatabaseServiceItem option, IStopFrequencyService stopFrequencyService)
        {
            _databaseServiceOption = option;
            _stopFrequencyService = stopFrequencyService;
        }

        #endregion

        #region Public Methods

        public double GetDuration()
        {
            // For example, 07:30 to 09:00 gives 90; an EndTime before the BeginTime gives a
            // negative value.
            return (_databaseServiceOption.EndTime -
                    _databaseServiceOption.BeginTime)
                .TotalMinutes;
        }

        /// <summary>
        ///     Get Geometry of links from database for spitfire
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public Dictionary<string, BasemapFeature> GetFeatures(SqlGeometry geometry = null)
        {
            var linksData = new Dictionary<string, BasemapFeature>();
            using var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection;
            // The intersection clause and the @geometry parameter are both added only when a
            // geometry is given, so the query text and the parameter list stay in step.
            using var command =
                new SqlCommand(
                    $"SELECT RoadNetworkId, RoadFeatureId, RoadLinkId, Length, Type, Direction, Number, Name, WalkSpeed, ReverseWalkSpeed, Code, Location " +
                    $"FROM  RoadNetworkFeature " +
                    $"WHERE RoadNetworkId={_databaseServiceOption.RoadNetworkId} {(geometry == null ? "" : "and Location.STIntersects(@geometry) = 1")}",
                    connection);

            connection.Open();
            if (geometry != null)
            {
                command.Parameters.Add(new SqlParameter("@geometry", geometry) {UdtTypeName = "Geometry"});
            }

            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // Numeric columns are cast directly, so a NULL in Length, Code, Type,
                    // Direction or either walk speed throws InvalidCastException. Name, RoadLinkId
                    // and Location go through ToString, so a NULL there becomes an empty string,
                    // and Location holds the geometry's text form.
                    var linkFeature = new BasemapFeature
                    {
                        Name = reader["Name"].ToString(),
                        Length = (double) reader["Length"],
                        Code = (int) reader["Code"],
                        Type = (Basemap.IO.Contract.GMLRoad.RoadTypes) reader["Type"],
                        Direction = (Basemap.IO.Contract.GMLRoad.RoadDirection) reader["Direction"],
                        WalkSpeed = (double) reader["WalkSpeed"],
                        ReverseWalkSpeed = (double) reader["ReverseWalkSpeed"],
                        RoadLinkId = reader["RoadLinkId"].ToString(),
                        Location = reader["Location"].ToString()
                    };

                    // Links are keyed by RoadFeatureId as text, and a repeated id makes Add throw
                    // ArgumentException.
                    linksData.Add(reader["RoadFeatureId"].ToString(), linkFeature);
                }

            return linksData;
        }

        /// <summary>
        ///     Get geometry of the origins from database for spitfire
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public Dictionary<int, BasemapPoint> GetOrigins(SqlGeometry geometry = null)
        {
            var pointsData = new Dictionary<int, BasemapPoint>();
            using var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection;
            using var command =
                new SqlCommand(
                    $"SELECT OriginId, XCoord, YCoord From Origin " +
                    $"Where OriginHeaderId={_databaseServiceOption.OriginHeaderId} {(geometry == null ? "" : "and Location.STIntersects(@geometry) = 1")} " +
                    $"ORDER BY OriginId", connection);
            connection.Open();
            if (geometry != null)
            {
                command.Parameters.Add(new SqlParameter("@geometry", geometry) {UdtTypeName = "Geometry"});
            }

            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // Origin ids are stored negated, so OriginId 42 becomes Id and key -42;
                    // callers must negate the value again to get the database id.
                    var point = new BasemapPoint
                    {
                        XCoord = (double) reader["XCoord"],
                        YCoord = (double) reader["YCoord"],
                        Id = (int) reader["OriginId"] * -1
                    };

                    pointsData.Add(point.Id, point);
                }

            return pointsData;
        }

        /// <summary>
        ///     Get Origins extent and number of origins
        /// </summary>
        /// <returns></returns>
        public Tuple<RectangleShape, int> GetOriginsBoundingBox(CancellationToken cancellationToken = default)
        {
            using var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection;

            using var command =
                new SqlCommand(
                    $@"SELECT geometry::EnvelopeAggregate(Location) as BoundingBox, Count(*) as NumberOfItems FROM dbo.Origin WHERE  OriginHeaderId={_databaseServiceOption.OriginHeaderId}",
                    connection);
            connection.Open();


            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                cancellationToken.ThrowIfCancellationRequested();
                // EnvelopeAggregate returns one row even when no origin matches. Its BoundingBox
                // is then NULL, which fails the SqlGeometry pattern, so the method returns null.
                if (reader["BoundingBox"] is SqlGeometry boundingBoxValue)
                {
                    // The envelope's text form builds the RectangleShape, and NumberOfItems is the
                    // header's origin count.
                    return new Tuple<RectangleShape, int>(
                        new RectangleShape(boundingBoxValue.STEnvelope().ToString()),
                        (int) reader["NumberOfItems"]);
                }
            }

            return null;
        }

        /// <summary>
        ///     Get the approximate grid size for origins
        /// </summary>
        /// <returns></returns>
        public int GetOriginsGridSize(CancellationToken cancellationToken = default)
        {
            // The first statement stores the Location of one origin of the header and returns no
            // rows; with no ORDER BY, whichever row TOP 1 picks is used. The second statement
            // returns the distance from that origin to its nearest origin at a non-zero distance,
            // and this is the only result set the reader sees.
            var query =
                $@"DECLARE @geometry GEOMETRY; 
                    SELECT TOP 1 @geometry = Location FROM dbo.Origin WHERE OriginHeaderId = {_databaseServiceOption.OriginHeaderId} 
                    SELECT TOP 1 Location.STDistance(@geometry) AS distance FROM dbo.Origin WHERE OriginHeaderId = {_databaseServiceOption.OriginHeaderId} AND Location.STDistance(@geometry) != 0 ORDER BY Location.STDistance(@geometry) 
               ";

            using var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection;

            using var command = new SqlCommand(query, connection);
            connection.Open();

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The distance is truncated, so 99.7 gives 99 and any distance under 1 gives 0.
                return (int) (double) reader[0];
            }

            // This is reached when no row comes back: the header has no origins, or every origin
            // sits at the chosen one's location.
            return 1;
        }

        /// <summary>
        ///     Get geometry of the stops from database for spitfire
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public Dictionary<int, Stop> GetStops(SqlGeometry geometry = null)
        {
            var pointsData = new Dictionary<int, Stop>();
            using var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection;
            using var command =
                new SqlCommand(
                    $"SELECT [StopId], [Name], [Code], [PTNetworkId], XCoord, YCoord, [Location] " +
                    $"From Stop Where Suspend = 0 " +
                    $"and PTNetworkId={_databaseServiceOption.PTNetworkId} {(geometry == null ? "" : "and Location.STIntersects(@geometry) = 1")}",
                    connection);

            connection.Open();
            if (geometry != null)
            {
                command.Parameters.Add(new SqlParameter("@geometry", geometry) {UdtTypeName = "Geometry"});
            }

            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // StopId and Id both take the database StopId, unlike origins, whose Id is
                    // negated. A repeated StopId makes Add throw.
                    var stop = new Stop
                    {
                        XCoord = (double) reader["XCoord"],
                        YCoord = (double) reader["YCoord"],
                        StopId = (int) reader["StopId"],
                        Id = (int) reader["StopId"],
                        Code = reader["Code"].ToString(),
                        Name = reader["Name"].ToString()
                    };
                    pointsData.Add(stop.StopId, stop);
                }

            return pointsData;
        }

        /// <summary>
        ///     Get all stops slot number
        /// </summary>
        /// <param name="extent"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public IDictionary<int, IList<PTALStopFrequencyItem>> GetStopsFrequency(RectangleShape extent, CancellationToken cancellationToken = default)
        {
            // The extent is converted to a DbGeometry through its well-known text, and the weekday
            // and times pass through ToDaysEnum and ToIntTime, so frequencies cover the same
            // window GetDuration measures.
            return _stopFrequencyService.GetPTALStopFrequency(_databaseServiceOption.PTNetworkId,
                _databaseServiceOption.WorkingDay.ToDaysEnum(),
                _databaseServiceOption.BeginTime.ToIntTime(),
                _databaseServiceOption.EndTime.ToIntTime(), _databaseServiceOption.VehicleTypes, DbGeometry.FromText(extent.GetWellKnownText()), cancellationToken);
        }

        #endregion
    }

    /// <summary>
    /// Settings that scope every query: which origin set, PT network and road network to read, plus
    /// the weekday and the BeginTime–EndTime window.
    /// </summary>
    public class PTALDatabaseServiceItem
    {
        public TimeSpan BeginTime { get; set; }

        public TimeSpan EndTime { get; set; }

        public int OriginHeaderId { get; set; }

        public int PTNetworkId { get; set; }

        public int RoadNetworkId { get; set; }

        public List<VehicleType> VehicleTypes { get; set; }

        public DayOfWeek WorkingDay { get; set; }

        public string ConnectionString { get; set; }
    }
}
