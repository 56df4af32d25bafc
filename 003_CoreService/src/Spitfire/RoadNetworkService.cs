/*
 * Stores and edits road networks and their features in the active project database: importing
 * them, loading them by extent for routing, editing single road links and keeping turn
 * restrictions in step. An edit goes through AddOrUpdateRoadNetworkFeature. It checks that the
 * road link id is unique, snaps both ends of the new line onto nearby features by splitting those
 * features, and then updates the existing row or inserts a new one. Imports go through
 * InsertContract, which saves the header row to get its id, bulk-copies features and restrictions
 * in chunks, and sets the header status. Each call opens its own context or connection. New
 * feature ids are the network's current maximum plus one, so splitting and inserting have to run
 * one after another.
 */
using AutoMapper;
using Core.Common;
using Core.Common.Enum;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.ImportingSources;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Properties;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.ObservableObjects;
using Dapper;
using Microsoft.SqlServer.Types;
using PointMap;
using PointMap.Geometry;
using PointMap.Helpers;
using PointMap.Memory;
using Spitfire.Contract;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARLELIO.Services.Data;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using ThinkGeo.Core;
using PointShape = ThinkGeo.Core.PointShape;
using Basemap.IO.Core.Extensions;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// Service behind IRoadNetworkService. It opens no connection of its own for its lifetime: each
    /// method creates a context or connection from the active project's factory and disposes it
    /// before returning, except the speed helper and traffic master service it holds.
    /// </summary>
    public class RoadNetworkService : HeaderedBaseService, IRoadNetworkService
    {
        #region Properties
        /// <summary>
        /// Created once in the constructor; the TrafficMaster method hands its work to this
        /// instance.
        /// </summary>
        private TrafficMasterCrudService _trafficMasterCrudService;
        #endregion Properties

        #region Ctor
        /// <summary>
        /// The speed helper receives this instance, so the helper and the service are built
        /// together and share the same active-project access.
        /// </summary>
        public RoadNetworkService()
        {
            _trafficMasterCrudService = new TrafficMasterCrudService();
            RoadNetworkSpeedHelper = new RoadNetworkSpeedHelper(this);
        }
        #endregion Ctor

        #region Member Methods

        //Convert a string to a multiLine shape when it is LINESTRING or MULTILINESTRING
        private static MultilineShape ConvertLocationToMuliLineString(string location)
        {
            // Any geometry whose text contains POINT is rejected here, which also covers
            // MULTIPOINT. FindNeighboursRoadLinkIds catches this CoreGenericException to skip such
            // rows, while other shapes fall through to the plain Exception at the end.
            if (location.Contains("POINT"))
            {
                throw new CoreGenericException("The new road link is not a polyline, Please try again.", Edition.Developer);
            }
            // MULTILINESTRING has to be tested before LINESTRING, because the text
            // "MULTILINESTRING" also contains "LINESTRING" and would otherwise be wrapped in
            // brackets a second time.
            if (location.Contains("MULTILINESTRING"))
            {
                return new MultilineShape(location);
            }
            if (location.Contains("LINESTRING"))
            {
                // A single line becomes a one-line multiline by renaming the type and doubling
                // every bracket. For example, "LINESTRING (0 0, 1 1)" becomes "MULTILINESTRING ((0
                // 0, 1 1))".
                location = location.Replace("LINESTRING", "MULTILINESTRING").Replace("(", "((").Replace(")", "))");
                return new MultilineShape(location);
            }
            throw new Exception("Can not Convert " + location + " to MULTILINESTRING.");
        }

        /// <summary>
        /// A multiline counts as valid when it holds at least one line.
        /// SplitClosestRoadNetworkFeature uses this to decide whether a split produced a usable
        /// part.
        /// </summary>
        private static bool IsValidMultiLineShape(MultilineShape shape)
        {
            return shape.Lines.Any();
        }

        /// <summary>
        /// Registers the map on every call, then maps one entity. RoadNetworkFeatures is ignored,
        /// so a header never carries its features. HeaderId is filled from RoadNetworkId, and
        /// GetAll and UpdateExtent read that value later.
        /// </summary>
        private static RoadNetworkContract MapToContractObject(RoadNetwork roadNetwork)
        {
            Mapper.CreateMap<RoadNetwork, RoadNetworkContract>()
                    .ForMember(des => des.RoadNetworkFeatures, opt => opt.Ignore());

            var roadNetworkContract = Mapper.Map<RoadNetwork, RoadNetworkContract>(roadNetwork);
            roadNetworkContract.HeaderId = roadNetwork.RoadNetworkId;
            return roadNetworkContract;
        }


        /// <summary>
        /// Reverse map for InsertContract. The features are ignored here as well, because they are
        /// inserted later by bulk copy, not through the entity's collection.
        /// </summary>
        private static RoadNetwork MapToEntityObject(RoadNetworkContract roadNetworkContract)
        {
            Mapper.CreateMap<RoadNetworkContract, RoadNetwork>()
                    .ForMember(des => des.RoadNetworkFeatures, opt => opt.Ignore());

            var roadNetwork = Mapper.Map<RoadNetworkContract, RoadNetwork>(roadNetworkContract);

            return roadNetwork;
        }

        /// <summary>
        /// Moves a feature contract to a new id and geometry. Its restrictions are renumbered to
        /// the same id so that reinserting the contract keeps them attached to the new feature.
        /// </summary>
        private static void UpdateRoadNetworkFeatureContratc(RoadNetworkFeatureContract feature, int newFeatureId, SqlGeometry location)
        {
            feature.RoadFeatureId = newFeatureId;
            feature.Location = location;
            if (feature.RoadNetworkFeatureRestrictions != null)
            {
                foreach (var restrictionContract in feature.RoadNetworkFeatureRestrictions)
                {
                    restrictionContract.RoadFeatureId = newFeatureId;
                }
            }
        }

        /// <summary>
        /// Snaps the start and the end of an edited line onto the closest existing features within
        /// the snapping distance from settings (cast to int). Each matched feature is split at the
        /// snap point. The returned pair holds the adjusted geometry and the id of the last split
        /// part created. If only the start matched, the start's id is kept; if nothing matched, the
        /// id is -1.
        /// </summary>
        private Pair<SqlGeometry, int> ConnectRoadLinkToRoadNetwork(MultilineShape location, int roadNetworkId, int roadFeatureId)
        {
            int distance = (int)ApplicationLifeTimeService.CurrentSettings.RoadEditingSettings.Snapping;
            int newRoadFeatureId = -1;

            //Check for beginning
            Tuple<int, MultilineShape, PointShape> result = FindClosestRoadNetworkFeature(roadNetworkId, new PointShape(location.Lines.First().Vertices.First()), distance);

            // An id of -1 means no feature was found within the distance, or the end already
            // touches one. In both cases the vertex stays where it is.
            if (result.Item1 != -1)
            {
                newRoadFeatureId = SplitClosestRoadNetworkFeature(roadNetworkId, result.Item1, result.Item2, result.Item3);
                // The vertex is moved onto the snap point only when the matched feature is not the
                // link being edited. The split still happens either way, so an edited link can
                // split its own stored row.
                if (result.Item1 != roadFeatureId)
                {
                    location.Lines[0].Vertices[0] = new Vertex(result.Item3);
                }
            }

            //Check for finish
            result = FindClosestRoadNetworkFeature(roadNetworkId, new PointShape(location.Lines.Last().Vertices.Last()), distance);

            if (result.Item1 != -1)
            {
                // When both ends match, the end's split result overwrites the start's, so the
                // caller receives the id from the end split.
                newRoadFeatureId = SplitClosestRoadNetworkFeature(roadNetworkId, result.Item1, result.Item2, result.Item3);
                if (result.Item1 != roadFeatureId)
                {
                    LineShape line = location.Lines[location.Lines.Count - 1];
                    line.Vertices[line.Vertices.Count - 1] = new Vertex(result.Item3);
                }
            }
            // The moved vertices were changed in place on the multiline, so its WKT already holds
            // both snapped ends.
            return new Pair<SqlGeometry, int>(location.GetWellKnownText().ToSqlGeometry(), newRoadFeatureId);
        }

        /// <summary>
        /// Asks the stored procedure for the nearest feature to the point within the distance and
        /// reads only the first row. An empty result gives (-1, null, null). A distance within
        /// 0.0001 of zero also returns -1, so an end that already lies on a feature is not split.
        /// Otherwise the feature's line and the closest point on it, in meters, are returned.
        /// </summary>
        private Tuple<int, MultilineShape, PointShape> FindClosestRoadNetworkFeature(int roadNetworkId, BaseShape point, int distance)
        {
            var tuple = new Tuple<int, MultilineShape, PointShape>(-1, null, null);

            // The context's own connection is opened and disposed by hand because the stored
            // procedure is run through a raw ADO.NET command, not through the context's query API.
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                using (dbContext.Database.Connection)
                {
                    dbContext.Database.Connection.Open();
                    var cmd = dbContext.Database.Connection.CreateCommand();
                    // A context without a configured timeout gives 0 here, which ADO.NET treats as
                    // no time limit.
                    cmd.CommandTimeout = dbContext.Database.CommandTimeout.GetValueOrDefault();
                    cmd.CommandText = "usp_FindClosestFeature";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("RoadNetworkId", (object)roadNetworkId));
                    cmd.Parameters.Add(new SqlParameter("Point", (object)point.GetWellKnownText()));
                    cmd.Parameters.Add(new SqlParameter("Distance", (object)distance));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Returning inside the loop means at most one row is ever looked at.
                            // The procedure's row order therefore decides which feature is used.
                            if (((double)reader["Distance"]).IsApproximatelyEquals(0, 0.0001))
                            {
                                return new Tuple<int, MultilineShape, PointShape>(-1, null, null);
                            }

                            int fId = (int)reader["RoadFeatureId"];
                            // This throws CoreGenericException when the stored location is a
                            // point, and that exception is not caught in this method.
                            var multiline = ConvertLocationToMuliLineString(reader["LocationString"].ToString());
                            var closestPoint = multiline.GetClosestPointTo(point, GeographyUnit.Meter);
                            return new Tuple<int, MultilineShape, PointShape>(fId, multiline, closestPoint);
                        }
                    }
                }
            }
            return tuple;
        }

        /// <summary>
        /// Loads the links neighbouring a feature for the properties dialog. Each entry is
        /// (MainLinkOrientation, (RoadLinkId, ShortRoadLinkId, line, SecondLinkOrientation)). Both
        /// orientations pass through Convert.ToInt16, so a value outside the short range throws an
        /// OverflowException and is not swallowed.
        /// </summary>
        private List<Pair<int, Tuple<string, string, MultilineShape, int>>> FindNeighboursRoadLinkIds(int roadNetworkId, int roadFeatureId)
        {
            var roadLinkIdLocationList = new List<Pair<int, Tuple<string, string, MultilineShape, int>>>();

            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                using (dbContext.Database.Connection)
                {
                    dbContext.Database.Connection.Open();
                    var cmd = dbContext.Database.Connection.CreateCommand();
                    cmd.CommandTimeout = dbContext.Database.CommandTimeout.GetValueOrDefault();
                    cmd.CommandText = "usp_FindNeighboursRoadLinkIds";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("RoadNetworkId", (object)roadNetworkId));
                    cmd.Parameters.Add(new SqlParameter("RoadFeatureId", (object)roadFeatureId));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Only CoreGenericException is caught, which is what point geometries
                            // raise, so those neighbours are dropped. Any other conversion failure
                            // stops the whole read.
                            try
                            {
                                roadLinkIdLocationList.Add(new Pair<int, Tuple<string, string, MultilineShape, int>>(
                                    Convert.ToInt16(reader["MainLinkOrientation"]),
                                    new Tuple<string, string, MultilineShape, int>(
                                        Convert.ToString(reader["RoadLinkId"]),
                                        Convert.ToString(reader["ShortRoadLinkId"]),
                                        ConvertLocationToMuliLineString(Convert.ToString(reader["LocationString"])),
                                        Convert.ToInt16(reader["SecondLinkOrientation"]))));
                            }
                            catch (CoreGenericException)
                            {
                            }
                        }
                    }
                }
            }
            return roadLinkIdLocationList;
        }

        /// <summary>
        /// The next id is the highest RoadFeatureId in the network plus one. For example, if the
        /// maximum is 41 the method returns 42. An empty network makes Single throw, and any
        /// exception at all returns 1. Calls that insert several features must ask again after each
        /// insert or add their own offset.
        /// </summary>
        private int GetNewRoadFeatureId(int roadNetworkId)
        {
            try
            {
                using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    var result = dbContext.RoadNetworkFeatures.Where(x => x.RoadNetworkId == roadNetworkId).OrderByDescending(x => x.RoadFeatureId).Take(1).Single();
                    return result.RoadFeatureId + 1;
                }
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Builds a properties model for the given geometry with every road type. The types are
        /// mapped into copiedTypes, which backs the model's collection. SelectedRoadType, the
        /// feature contract and the neighbours are left for the caller to fill in.
        /// </summary>
        private RoadNetworkFeaturePropertiesModel GetRawRoadNetworkFeaturePropertiesModel(SqlGeometry location, int roadNetworkId)
        {
            var types = GetAllRoadTypes().ToList();
            var copiedTypes = new List<RoadTypeContract>();
            Mapper.Map<List<RoadTypeContract>, List<RoadTypeContract>>(types, copiedTypes);
            return new RoadNetworkFeaturePropertiesModel
            {
                RoadTypes = new System.Collections.ObjectModel.ObservableCollection<RoadTypeContract>(copiedTypes),
                Location = location,
                RoadNetworkId = roadNetworkId
            };
        }

        /// <summary>
        /// Reads the features for an extent through Dapper on a separate SqlConnection built from
        /// the context's connection string. Cancellation is checked only after the whole result has
        /// been read. For TimeCost, rows are filtered by the chosen mode; any other calculation
        /// type, or an accessibility type with no case, returns every row.
        /// </summary>
        private IEnumerable<RoadNetworkFeatureWithStringLocation> GetRoadNetworkFeatureWithStringLocations(int roadNetworkId, string extent, CalculationType calculationType, AccessibilityType accessibilityType, CancellationToken cancellationToken = default)
        {
            List<RoadNetworkFeatureWithStringLocation> roadNetworkFeatures;
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            using (var sqlConnection = new SqlConnection(dbContext.Database.Connection.ConnectionString))
            {
                sqlConnection.Open();

                roadNetworkFeatures = sqlConnection.Query<RoadNetworkFeatureWithStringLocation>("usp_GetRoadNetworkFeature", new { roadNetworkId, extent }, commandType: CommandType.StoredProcedure).ToList();
            }
            cancellationToken.ThrowIfCancellationRequested();
            // A feature is kept for a mode when its forward or reverse speed for that mode is
            // non-zero. Codes 3000 and 3503 are kept whatever their speeds. Because the tolerance
            // is double.Epsilon, only an exact zero counts as zero.
            if (calculationType == CalculationType.TimeCost)
            {
                switch (accessibilityType)
                {
                    case AccessibilityType.Car:
                        roadNetworkFeatures = roadNetworkFeatures.Where(r => !r.CarSpeed.IsApproximatelyEquals(0, double.Epsilon) || !r.ReverseCarSpeed.IsApproximatelyEquals(0, double.Epsilon) || r.Code == 3000 || r.Code == 3503).ToList();
                        break;

                    case AccessibilityType.Walk:
                        roadNetworkFeatures = roadNetworkFeatures.Where(r => !r.WalkSpeed.IsApproximatelyEquals(0, double.Epsilon) || !r.ReverseWalkSpeed.IsApproximatelyEquals(0, double.Epsilon) || r.Code == 3000 || r.Code == 3503).ToList();
                        break;

                    case AccessibilityType.Cycle:
                        roadNetworkFeatures = roadNetworkFeatures.Where(r => !r.CycleSpeed.IsApproximatelyEquals(0, double.Epsilon) || !r.ReverseCycleSpeed.IsApproximatelyEquals(0, double.Epsilon) || r.Code == 3000 || r.Code == 3503).ToList();
                        break;
                }
            }

            return roadNetworkFeatures;
        }

        /// <summary>
        /// Writes one feature through the bulk copy service and then its restrictions.
        /// roadFeatureId -1 keeps the contract's own id. A contract with Code 2 adds no row in
        /// AddRowToTable, so the table copied is empty, but its restrictions are still inserted.
        /// </summary>
        private void InsertRoadNetworkFeature(int roadNetworkId, RoadNetworkFeatureContract networkFeatureContract, int roadFeatureId = -1)
        {
            var table = BulkCopyService.CreateTable("dbo.RoadNetworkFeature");

            // NumberOfRecords is set to 1 because this call copies a single row.
            BulkCopyService.NumberOfRecords = 1;
            AddRowToTable(table, roadNetworkId, networkFeatureContract, roadFeatureId);

            BulkCopyService.CopyData(table);

            InsertRoadNetworkFeatureRestrictionsContract(roadNetworkId, networkFeatureContract.RoadNetworkFeatureRestrictions);

            return;
        }

        /// <summary>
        /// Bulk-copies restrictions in chunks of the configured size and returns at once for null
        /// or empty input. RoadFeatureRestrictionId is numbered from 1 in enumeration order within
        /// this call, not per feature. The chunk size is read again on every row.
        /// </summary>
        private void InsertRoadNetworkFeatureRestrictionsContract(int roadNetworkId, ICollection<RoadNetworkFeatureRestrictionContract> restrictions, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            if (restrictions == null || !restrictions.Any()) return;

            var table = BulkCopyService.CreateTable("dbo.RoadNetworkFeatureRestriction");

            BulkCopyService.NumberOfRecords = restrictions.Count;
            int i = 0;

            // WithCancellation is the extension used for every bulk loop in this class, so a
            // cancelled token stops the rows being produced.
            foreach (var roadNetworkFeature in restrictions.WithCancellation<RoadNetworkFeatureRestrictionContract>(cancellationToken))
            {
                table.Rows.Add(
                    new RoadNetworkFeatureRestriction()
                    {
                        RoadNetworkId = roadNetworkId,
                        RoadFeatureId = roadNetworkFeature.RoadFeatureId,
                        RoadFeatureRestrictionId = ++i,
                        Instruction = roadNetworkFeature.Instruction,
                        EffectedHead = roadNetworkFeature.EffectedHead,
                        SecondLinkId = roadNetworkFeature.SecondLinkId,
                        SecondLinkEffectedHead = roadNetworkFeature.SecondLinkEffectedHead

                    }.AsDataRow<RoadNetworkFeatureRestriction>(table, cancellationToken));

                int chunkSize = SettingsService.GetBulkCopyChunkSize();
                // Flushes when the table reaches the chunk size exactly. For example, 2500 rows
                // with a chunk of 1000 are written at 1000 and 2000, and the last 500 are written
                // after the loop.
                if (table.Rows.Count == chunkSize)
                {
                    BulkCopyService.CopyData(table, false, 0, busyMessage, cancellationToken);
                    table.Rows.Clear();
                }
            }
            if (table.Rows.Count > 0)
            {
                BulkCopyService.CopyData(table, false, 0, busyMessage, cancellationToken);
            }
            BulkCopyService.ClearNotifications();

            return;
        }

        /// <summary>
        /// Groups every restriction of the network by the RoadFeatureId that owns it. Nothing is
        /// queried when withTurnRestrictions is false, and an empty dictionary is returned. The
        /// lists are handed as they are to the feature contracts in GetFeaturesByExtent.
        /// </summary>
        private Dictionary<int, List<RoadNetworkFeatureRestrictionContract>> ReadRestrictions(int roadNetworkId, bool withTurnRestrictions, CancellationToken cancellationToken = default)
        {
            var restrictionContracts = new Dictionary<int, List<RoadNetworkFeatureRestrictionContract>>();
            if (withTurnRestrictions)
            {
                using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    dbContext.RoadNetworkFeatureRestrictions.Where(r => r.RoadNetworkId == roadNetworkId).ForeachWithCancellation(re =>
                    {
                        var roadNetworkFeatureRestrictionContract = new RoadNetworkFeatureRestrictionContract();
                        Mapper.Map<RoadNetworkFeatureRestriction, RoadNetworkFeatureRestrictionContract>(re, roadNetworkFeatureRestrictionContract);
                        // The first restriction for a feature creates its list and later ones are
                        // appended. The order within a list is the order in which the query
                        // returns them.
                        if (restrictionContracts.ContainsKey(roadNetworkFeatureRestrictionContract.RoadFeatureId))
                        {
                            restrictionContracts[roadNetworkFeatureRestrictionContract.RoadFeatureId].Add(roadNetworkFeatureRestrictionContract);
                        }
                        else
                        {
                            restrictionContracts.Add(roadNetworkFeatureRestrictionContract.RoadFeatureId, new List<RoadNetworkFeatureRestrictionContract> { roadNetworkFeatureRestrictionContract });
                        }
                    }, cancellationToken);
                }
            }
            return restrictionContracts;
        }

        /// <summary>
        /// Splits a stored feature at the snap point into a start-to-snap part and a snap-to-end
        /// part. The original row and its restrictions are deleted, and each non-empty part is
        /// reinserted under a fresh id with a new GUID link id. The method returns the first part's
        /// id, the second part's id if the first was not inserted, or -1 when both parts are empty,
        /// in which case nothing is deleted.
        /// </summary>
        private int SplitClosestRoadNetworkFeature(int roadNetworkId, int roadNetworkFeatureId, MultilineShape roadNetworkFeature, PointShape snapPoint)
        {
            int newRoadFeatureId = -1;

            var newNetworkFeatures1Line = roadNetworkFeature.GetLineOnALine(new PointShape(roadNetworkFeature.Lines.First().Vertices.First()), snapPoint);
            var newNetworkFeatures2Line = roadNetworkFeature.GetLineOnALine(snapPoint, new PointShape(roadNetworkFeature.Lines.Last().Vertices.Last()));

            // The feature is loaded before the validity check so that its attributes and
            // restrictions can be reused for both parts. GetFeatureById throws if the id is
            // missing.
            var networkFeature = GetFeatureById(roadNetworkId, roadNetworkFeatureId);

            if (!IsValidMultiLineShape(newNetworkFeatures1Line as MultilineShape) && !IsValidMultiLineShape(newNetworkFeatures2Line as MultilineShape))
            {
                return -1;
            }

            // Deletion happens before the next id is read. If the deleted feature held the maximum
            // id, that id can be given out again. For example, a maximum of 41 that is split gives
            // parts 41 and 42.
            DeleteRoadNetworkFeatures(roadNetworkId, new List<int> { networkFeature.RoadFeatureId });

            int nextRoadFeatureId = GetNewRoadFeatureId(roadNetworkId);
            {
                // A part must have at least one line and a length in meters above zero. A snap
                // point on an end vertex therefore produces only one part.
                if (IsValidMultiLineShape(newNetworkFeatures1Line as MultilineShape) && newNetworkFeatures1Line.GetLength(GeographyUnit.Meter, DistanceUnit.Meter) > 0)
                {
                    UpdateRoadNetworkFeatureContratc(networkFeature, nextRoadFeatureId, newNetworkFeatures1Line.GetWellKnownText().ToSqlGeometry());
                    networkFeature.RoadLinkId = Guid.NewGuid().ToString();
                    // The same contract object is reused for the second part. After this insert it
                    // is renumbered and reinserted, so both parts carry the original's
                    // restrictions under their own ids.
                    InsertRoadNetworkFeature(roadNetworkId, networkFeature);

                    newRoadFeatureId = nextRoadFeatureId;
                }
                if (IsValidMultiLineShape(newNetworkFeatures2Line as MultilineShape) && newNetworkFeatures2Line.GetLength(GeographyUnit.Meter, DistanceUnit.Meter) > 0)
                {
                    UpdateRoadNetworkFeatureContratc(networkFeature, nextRoadFeatureId + 1, newNetworkFeatures2Line.GetWellKnownText().ToSqlGeometry());
                    networkFeature.RoadLinkId = Guid.NewGuid().ToString();
                    InsertRoadNetworkFeature(roadNetworkId, networkFeature);
                    // Keeps the first part's id when it exists; otherwise the second part's id,
                    // nextRoadFeatureId + 1, is returned.
                    newRoadFeatureId = newRoadFeatureId == -1 ? nextRoadFeatureId + 1 : newRoadFeatureId;
                }
            }

            return newRoadFeatureId;
        }

        /// <summary>
        /// Rewrites a stored feature from the properties model. It first finds the row by the
        /// contract's id or, failing that, by newRoadFeatureId from the snap split, and throws if
        /// neither exists. It saves that row's old RoadLinkId, updates every attribute and the
        /// geometry, redirects other features' SecondLinkId references from the old link id to the
        /// new one, and finally replaces turn restrictions when the model carries them.
        /// </summary>
        private void UpdateRoadNetworkFeature(RoadNetworkFeaturePropertiesModel roadNetworkFeaturePropertiesModel, int newRoadFeatureId)
        {
            string roadLinkId;
            string updateRoadLinkIdInRoadFeatureSql;
            string updateRoadLinkIdInRoadFeatureRestrictionSql;

            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var roadNetworkFeature = dbContext.RoadNetworkFeatures.FirstOrDefault(x => x.RoadNetworkId == roadNetworkFeaturePropertiesModel.RoadNetworkId && x.RoadFeatureId == roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadFeatureId);
                if (roadNetworkFeature != null)
                {
                    roadLinkId = roadNetworkFeature.RoadLinkId;
                }
                else
                {
                    // The fallback covers an edited link that split itself while snapping. Its
                    // original row was deleted, and its geometry now lives under the split's new
                    // id.
                    roadNetworkFeature = dbContext.RoadNetworkFeatures.FirstOrDefault(x => x.RoadNetworkId == roadNetworkFeaturePropertiesModel.RoadNetworkId && x.RoadFeatureId == newRoadFeatureId);
                    if (roadNetworkFeature != null)
                    {
                        roadLinkId = roadNetworkFeature.RoadLinkId;
                    }
                    else
                    {
                        throw new CoreGenericException("Problem on Updataing link, please try again.", Edition.Standard);
                    }
                }



                // Restrictions refer to neighbouring links by road link id, so renaming a link
                // requires this second update. Without it, their SecondLinkId would point at a
                // link id that no longer exists.
                updateRoadLinkIdInRoadFeatureRestrictionSql = $@"UPDATE [RoadNetworkFeatureRestriction]
                        SET [SecondLinkId] = @RoadLinkId
                            WHERE RoadNetworkId={roadNetworkFeaturePropertiesModel.RoadNetworkId} and SecondLinkId=@OldRoadLinkId";
                // The geometry is rebuilt from WKT with SRID 0, and the WHERE clause targets the
                // row found above, which may be the split id rather than the contract's id.
                updateRoadLinkIdInRoadFeatureSql = $@"UPDATE [RoadNetworkFeature]
             SET [Name] = @Name
                ,[Number] = @Number
                ,[RoadLinkId] = @RoadLinkId
                ,[USRN] = @USRN
                ,[Code] = @Code
                ,[Direction] = @Direction
                ,[CarSpeed] = @CarSpeed
                ,[CycleSpeed] = @CycleSpeed
                ,[WalkSpeed] = @WalkSpeed
                ,[ReverseCarSpeed] = @ReverseCarSpeed
                ,[ReverseCycleSpeed] = @ReverseCycleSpeed
                ,[ReverseWalkSpeed] = @ReverseWalkSpeed

                ,[Car2] = @Car2
                ,[RevCar2] = @RevCar2
                ,[Car3] = @Car3
                ,[RevCar3] = @RevCar3
                ,[Car4] = @Car4
                ,[RevCar4] = @RevCar4
                ,[Car5] = @Car5
                ,[RevCar5] = @RevCar5
                ,[Car6] = @Car6
                ,[RevCar6] = @RevCar6

                ,[AGradeSeparation] = @AGradeSeparation
                ,[BGradeSeparation] = @BGradeSeparation
                ,[Location] = geometry::STGeomFromText( @Location , 0)
            WHERE RoadNetworkId={roadNetworkFeaturePropertiesModel.RoadNetworkId} and RoadFeatureId=@RoadFeatureId";

                using (var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection)
                {
                    connection.Open();
                    var command = new SqlCommand(updateRoadLinkIdInRoadFeatureSql, connection);
                    // Null strings are sent as empty strings, so a cleared name, number, link id
                    // or USRN is stored as "" and not as NULL.
                    command.Parameters.AddWithValue("@Name", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Name ?? string.Empty);
                    command.Parameters.AddWithValue("@Number", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Number ?? string.Empty);
                    command.Parameters.AddWithValue("@RoadLinkId", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadLinkId ?? string.Empty);
                    command.Parameters.AddWithValue("@USRN", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.USRN ?? string.Empty);
                    command.Parameters.AddWithValue("@Code", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Code);
                    command.Parameters.AddWithValue("@Direction", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Direction);
                    command.Parameters.AddWithValue("@CarSpeed", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.CarSpeed);
                    command.Parameters.AddWithValue("@CycleSpeed", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.CycleSpeed);
                    command.Parameters.AddWithValue("@WalkSpeed", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.WalkSpeed);
                    command.Parameters.AddWithValue("@ReverseCarSpeed", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.ReverseCarSpeed);
                    command.Parameters.AddWithValue("@ReverseCycleSpeed", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.ReverseCycleSpeed);
                    command.Parameters.AddWithValue("@ReverseWalkSpeed", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.ReverseWalkSpeed);

                    command.Parameters.AddWithValue("@Car2", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Car2);
                    command.Parameters.AddWithValue("@RevCar2", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RevCar2);
                    command.Parameters.AddWithValue("@Car3", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Car3);
                    command.Parameters.AddWithValue("@RevCar3", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RevCar3);
                    command.Parameters.AddWithValue("@Car4", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Car4);
                    command.Parameters.AddWithValue("@RevCar4", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RevCar4);
                    command.Parameters.AddWithValue("@Car5", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Car5);
                    command.Parameters.AddWithValue("@RevCar5", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RevCar5);
                    command.Parameters.AddWithValue("@Car6", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Car6);
                    command.Parameters.AddWithValue("@RevCar6", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RevCar6);

                    command.Parameters.AddWithValue("@AGradeSeparation", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.AGradeSeparation);
                    command.Parameters.AddWithValue("@BGradeSeparation", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.BGradeSeparation);
                    // Location is sent as text from SqlGeometry.ToString, which yields WKT, so
                    // STGeomFromText in the statement can parse it.
                    command.Parameters.AddWithValue("@Location", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Location.ToString());
                    command.Parameters.AddWithValue("@RoadFeatureId", roadNetworkFeature.RoadFeatureId);
                    command.ExecuteNonQuery();
                    // This runs after the feature update on the same open connection. roadLinkId
                    // still holds the value read before the update.
                    var restrictionCommand = new SqlCommand(updateRoadLinkIdInRoadFeatureRestrictionSql, connection);
                    restrictionCommand.Parameters.AddWithValue("@RoadLinkId", roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadLinkId ?? string.Empty);
                    restrictionCommand.Parameters.AddWithValue("@OldRoadLinkId", roadLinkId ?? string.Empty);
                    restrictionCommand.ExecuteNonQuery();
                }

                // A null NotOneWayRestrictions leaves the feature's restrictions untouched. An
                // empty list still clears them in UpdateTurnRestrictions.
                if (roadNetworkFeaturePropertiesModel.NotOneWayRestrictions != null)
                {
                    UpdateTurnRestrictions(roadNetworkFeaturePropertiesModel.RoadNetworkId, newRoadFeatureId, roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadFeatureId, roadNetworkFeaturePropertiesModel.NotOneWayRestrictions.ToList());
                }
            }
        }

        /// <summary>
        /// Replaces the restrictions of both the old and the new feature id with the given list in
        /// one SaveChanges, so the removals and the inserts are saved together. The restrictions
        /// are numbered from 1. Network and feature ids come from each item, and
        /// SelectedNeighboursRoadLinkId supplies the second link's id (Key) and its affected head
        /// (Value).
        /// </summary>
        private void UpdateTurnRestrictions(int roadNetworkId, int newRoadFeatureId, int roadFeatureId, List<RoadNetworkFeatureRestrictionPropertiesModel> roadNetworkFeatureRestrictions)
        {
            if (roadNetworkFeatureRestrictions != null)
            {
                using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    dbContext.RoadNetworkFeatureRestrictions.RemoveRange(dbContext.RoadNetworkFeatureRestrictions.Where(r => r.RoadNetworkId == roadNetworkId && (r.RoadFeatureId == roadFeatureId || r.RoadFeatureId == newRoadFeatureId)));

                    int i = 0;
                    foreach (var roadNetworkFeatureRestription in roadNetworkFeatureRestrictions)
                    {
                        dbContext.RoadNetworkFeatureRestrictions.Add(
                            new RoadNetworkFeatureRestriction()
                            {
                                RoadNetworkId = roadNetworkFeatureRestription.RoadNetworkId,
                                RoadFeatureId = roadNetworkFeatureRestription.RoadFeatureId,
                                RoadFeatureRestrictionId = ++i,
                                Instruction = roadNetworkFeatureRestription.Instruction,
                                EffectedHead = roadNetworkFeatureRestription.EffectedHead,
                                SecondLinkId = roadNetworkFeatureRestription.SelectedNeighboursRoadLinkId.Key,
                                SecondLinkEffectedHead = roadNetworkFeatureRestription.SelectedNeighboursRoadLinkId.Value
                            });

                    }
                    dbContext.SaveChanges();
                }
            }
        }
        #endregion Member Methods

        #region Implementation of IRoadNetworkService

        /// <summary>
        /// Created in the constructor. GetRoadEditModel and both UpdateRoadNetworkSpeeds overloads
        /// hand their work to it.
        /// </summary>
        public RoadNetworkSpeedHelper RoadNetworkSpeedHelper { get; }

        /// <summary>
        /// Saves a feature edited in the properties dialog. It rejects a duplicate link id, snaps
        /// and splits at both ends, copies the snapped geometry, its length and the selected road
        /// type's code into the contract, then updates the feature when it already has a positive
        /// id or inserts it as new.
        /// </summary>
        public void AddOrUpdateRoadNetworkFeature(RoadNetworkFeaturePropertiesModel roadNetworkFeaturePropertiesModel)
        {
            if (!IsRoadLinkUnique(roadNetworkFeaturePropertiesModel))
            {
                throw new CoreGenericException("Road Link Id should be unique.", Edition.Developer);
            }

            //Get New Road Id and Connect Road Link to Other Road Links
            int oldRoadFeatureId = roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadFeatureId;
            Pair<SqlGeometry, int> locationPairs = ConnectRoadLinkToRoadNetwork(ConvertLocationToMuliLineString(roadNetworkFeaturePropertiesModel.Location.ToString()), roadNetworkFeaturePropertiesModel.RoadNetworkId, roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadFeatureId);

            roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Location = locationPairs.Key;
            // Length comes from STLength of the SqlGeometry and is therefore in the geometry's own
            // coordinate units.
            roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Length = (double)locationPairs.Key.STLength();
            roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.Code = roadNetworkFeaturePropertiesModel.SelectedRoadType.Code;

            if (oldRoadFeatureId > 0)
            {
                UpdateRoadNetworkFeature(roadNetworkFeaturePropertiesModel, locationPairs.Value);
            }
            else
            {
                // The new id is read after snapping has inserted any split parts, so it lands
                // above their ids. For example, parts 42 and 43 give this feature 44.
                InsertRoadNetworkFeature(roadNetworkFeaturePropertiesModel.RoadNetworkId, roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract, GetNewRoadFeatureId(roadNetworkFeaturePropertiesModel.RoadNetworkId));
            }
        }

        /// <summary>
        /// Adds one feature as a row of a bulk copy table. Code 2 features are dropped without a
        /// row. roadFeatureId -1 means the contract's own RoadFeatureId is used. The geometry is
        /// converted with ToDbGeometry for the table column.
        /// </summary>
        public void AddRowToTable(DataTable table, int roadNetworkId, RoadNetworkFeatureContract roadNetworkFeatureContract, int roadFeatureId = -1, CancellationToken cancellationToken = default)
        {
            if (roadNetworkFeatureContract.Code == 2)
            {
                return;
            }

            table.Rows.Add(
                   new RoadNetworkFeature()
                   {
                       RoadNetworkId = roadNetworkId,
                       RoadFeatureId = roadFeatureId == -1 ? roadNetworkFeatureContract.RoadFeatureId : roadFeatureId,
                       RoadLinkId = roadNetworkFeatureContract.RoadLinkId,
                       USRN = roadNetworkFeatureContract.USRN,
                       Code = roadNetworkFeatureContract.Code,
                       Name = roadNetworkFeatureContract.Name,
                       Number = roadNetworkFeatureContract.Number,
                       Nature = roadNetworkFeatureContract.Nature,
                       Direction = roadNetworkFeatureContract.Direction,
                       Type = roadNetworkFeatureContract.Type,
                       AGradeSeparation = roadNetworkFeatureContract.AGradeSeparation,
                       BGradeSeparation = roadNetworkFeatureContract.BGradeSeparation,
                       Length = roadNetworkFeatureContract.Length,
                       CarSpeed = roadNetworkFeatureContract.CarSpeed,
                       ReverseCarSpeed = roadNetworkFeatureContract.ReverseCarSpeed,
                       CycleSpeed = roadNetworkFeatureContract.CycleSpeed,
                       ReverseCycleSpeed = roadNetworkFeatureContract.ReverseCycleSpeed,
                       WalkSpeed = roadNetworkFeatureContract.WalkSpeed,
                       ReverseWalkSpeed = roadNetworkFeatureContract.ReverseWalkSpeed,
                       Car2 = roadNetworkFeatureContract.Car2,
                       RevCar2 = roadNetworkFeatureContract.RevCar2,
                       Car3 = roadNetworkFeatureContract.Car3,
                       RevCar3 = roadNetworkFeatureContract.RevCar3,
                       Car4 = roadNetworkFeatureContract.Car4,
                       RevCar4 = roadNetworkFeatureContract.RevCar4,
                       Car5 = roadNetworkFeatureContract.Car5,
                       RevCar5 = roadNetworkFeatureContract.RevCar5,
                       Car6 = roadNetworkFeatureContract.Car6,
                       RevCar6 = roadNetworkFeatureContract.RevCar6,
                       Location = roadNetworkFeatureContract.Location.ToDbGeometry()

                   }.AsDataRow(table, cancellationToken));
        }

        /// <summary>
        /// Deletes each listed feature and the restrictions it owns, using two commands per id.
        /// Restrictions of other features that name it through SecondLinkId are left in place. An
        /// empty list does nothing. The using statement without braces covers the whole foreach.
        /// </summary>
        public void DeleteRoadNetworkFeatures(int roadNetworkId, List<int> roadFeatureId)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())

                foreach (var featureId in roadFeatureId)
                {
                    dbContext.Database.ExecuteSqlCommand($" DELETE FROM RoadNetworkFeature  WHERE RoadNetworkId = {roadNetworkId} AND RoadFeatureId = {featureId} ");
                    dbContext.Database.ExecuteSqlCommand($" DELETE FROM RoadNetworkFeatureRestriction  WHERE RoadNetworkId = {roadNetworkId} AND RoadFeatureId = {featureId} ");
                }
        }

        /// <summary>
        /// The existence check makes the drop a no-op when geom_sidx is absent, so this can run
        /// before any import.
        /// </summary>
        public void DropSpatialIndex()
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Drop index if exist
                dbContext.Database.ExecuteSqlCommand("IF  EXISTS (SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID('[dbo].[RoadNetworkFeature]') AND name = 'geom_sidx') DROP INDEX [geom_sidx] ON [dbo].[RoadNetworkFeature]");
            }
        }

        public void RebuildSpatialIndex(IBusyMessage busyMessage = null)
        {
            // Passes the table name "RoadNetwork", built with nameof, to the database service.
            DatabaseService.RebuildSpatialIndex(nameof(RoadNetwork), busyMessage);
        }

        /// <summary>
        /// Returns active networks, highest id first, each with its feature count. The query is
        /// turned into a list before mapping because MapToContractObject runs in memory. One COUNT
        /// query is then sent per network.
        /// </summary>
        public IEnumerable<RoadNetworkContract> GetAll()
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var roadNetworkContracts = dbContext.RoadNetworks.Where(x => x.Status == RowStatus.Active).OrderByDescending(x => x.RoadNetworkId).ToList().Select(MapToContractObject).ToList();

                foreach (var roadNetworkContract in roadNetworkContracts)
                {
                    roadNetworkContract.NumberOfItems = dbContext.RoadNetworkFeatures.Count(n => n.RoadNetworkId == roadNetworkContract.HeaderId);
                }
                return roadNetworkContracts;
            }
        }

        /// <summary>
        /// Loads one feature with its restrictions included, so they are already present when
        /// mapping runs after the context is disposed. Single throws when the feature does not
        /// exist in that network.
        /// </summary>
        public RoadNetworkFeatureContract GetFeatureById(int roadNetworkId, int roadFeatureId)
        {
            RoadNetworkFeature roadNetworkFeature;
            RoadNetworkFeatureContract roadNetworkFeatureContract;
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                roadNetworkFeature = dbContext.RoadNetworkFeatures
                                        .Include("RoadNetworkFeatureRestrictions")
                                        .Where(x => x.RoadNetworkId == roadNetworkId)
                                        .Single(x => x.RoadFeatureId == roadFeatureId);
            }

            roadNetworkFeatureContract = new RoadNetworkFeatureContract();
            Mapper.Map<RoadNetworkFeature, RoadNetworkFeatureContract>(roadNetworkFeature, roadNetworkFeatureContract);
            return roadNetworkFeatureContract;
        }

        /// <summary>
        /// Builds the routing feature set for an extent, keyed by road link id. Rows are filtered
        /// by mode for TimeCost, restrictions are attached when requested, and each row is
        /// converted on a parallel loop. A feature whose link id is already used is added under a
        /// new GUID key, so no feature is lost. Progress is reported every chunk-size ids.
        /// Cancellation stops the loop and surfaces as OperationCanceledException.
        /// </summary>
        public Dictionary<string, BasemapFeature> GetFeaturesByExtent(int roadNetworkId, bool withTurnRestrictions, CalculationType calculationType, AccessibilityType accessibilityType, string extent = "all", bool displayProgressOnUI = true, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            var roadNetworkFeatureContracts = new ConcurrentDictionary<string, BasemapFeature>();

            var roadNetworkFeatureWithStringLocations = GetRoadNetworkFeatureWithStringLocations(roadNetworkId, extent, calculationType, accessibilityType, cancellationToken).ToArray();

            // Wrapped in a concurrent dictionary because the parallel body below reads it from
            // many threads.
            var restrictionContracts = new ConcurrentDictionary<int, List<RoadNetworkFeatureRestrictionContract>>(ReadRestrictions(roadNetworkId, withTurnRestrictions, cancellationToken));

            int fid = 1;
            int total = roadNetworkFeatureWithStringLocations.Count();
            // An empty result returns before the progress message and the parallel loop, so total
            // is never zero below.
            if (total == 0) return new Dictionary<string, BasemapFeature>();

            // The first message always shows fid 1 of total, for example 0% when total is 5000,
            // because 100 / 5000 rounds down in integer division.
            busyMessage?.ChangeNotificationMessage(string.Format(Settings.Default.PercentageOfRecordsLoaded, total == 0 ? 0 : fid * 100 / total, Settings.Default.RoadNetworkFeature));

            if (!Parallel.ForEach(roadNetworkFeatureWithStringLocations, (roadNetworkFeatureWithStringLocation, loopState) =>
            {
                if (cancellationToken.IsCancellationRequested) { loopState.Stop(); }
                var roadNetworkFeatureContract = new RoadNetworkFeatureContract();
                Mapper.Map<RoadNetworkFeatureWithStringLocation, RoadNetworkFeatureContract>(roadNetworkFeatureWithStringLocation, roadNetworkFeatureContract);
                if (withTurnRestrictions && restrictionContracts.ContainsKey(roadNetworkFeatureContract.RoadFeatureId))
                {
                    // Every feature with the same RoadFeatureId receives the same list instance
                    // from ReadRestrictions.
                    roadNetworkFeatureContract.RoadNetworkFeatureRestrictions = restrictionContracts[roadNetworkFeatureContract.RoadFeatureId];
                }

                // Each feature takes its id atomically, so ids do not repeat.
                int featureFid = Interlocked.Increment(ref fid) - 1;
                // An id is used up even when the feature is skipped on the next lines, so the ids
                // of returned features can have gaps.
                var basemapFeature = roadNetworkFeatureContract.ToBasemapFeature(featureFid);
                // Features with no conversion or no vertices are skipped.
                if (basemapFeature == null) return;

                // The location text from the query is set on the converted feature after
                // conversion. The vertex check below follows this assignment.
                basemapFeature.Location = roadNetworkFeatureWithStringLocation.Location;
                if (!basemapFeature.Vertices.Any()) return;

                // The dictionary stores the object returned by ConvertSpeedsFromKmHtoMs, not
                // basemapFeature itself.
                var feature = basemapFeature.ConvertSpeedsFromKmHtoMs();

                // The key is the link id of basemapFeature. On a clash the feature is kept under a
                // random GUID, so that entry's key no longer equals its link id.
                if (!roadNetworkFeatureContracts.TryAdd(basemapFeature.RoadLinkId, feature))
                {
                    roadNetworkFeatureContracts.TryAdd(Guid.NewGuid().ToString(), feature);
                }

                // With a chunk of 1000 and a total of 5000, messages appear at ids 1000, 2000 and
                // so on, showing 20%, 40% and up. This happens only when displayProgressOnUI is
                // true and busyMessage is set.
                if (featureFid % SettingsService.GetBulkCopyChunkSize() == 0 && displayProgressOnUI)
                {
                    busyMessage?.ChangeNotificationMessage(String.Format(Settings.Default.PercentageOfRecordsLoaded, total == 0 ? 0 : (featureFid * 100 / total), Settings.Default.RoadNetworkFeature));
                }

            }).IsCompleted)
            {
                // A loop that did not complete because of loopState.Stop throws here only if
                // cancellation was requested.
                cancellationToken.ThrowIfCancellationRequested();
            }

            Memory.ReEvaluateWorkingSet();

            // Returns an ordinary Dictionary copy, so callers do not hold the concurrent
            // collection.
            return roadNetworkFeatureContracts.ToDictionary(x => x.Key, z => z.Value);
        }

        /// <summary>
        /// Returns the distinct road types used by a network as code text mapped to name. The inner
        /// join leaves out types no feature uses. Two distinct names for the same code would make
        /// ToDictionary throw on the duplicate key.
        /// </summary>
        public IDictionary<string, string> GetRoadCodeAndName(int roadNetworkId)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var innerJoin =
                    dbContext.RoadNetworkFeatures.Where(r => r.RoadNetworkId == roadNetworkId).Join(
                        dbContext.RoadTypes,
                        roadNetworkFeature => roadNetworkFeature.Code,
                        roadType => roadType.Code,
                        (roadNetworkFeature, roadType) => new
                        {
                            roadType.Code,
                            roadType.Name
                        }).Distinct().ToDictionary(r => r.Code.ToString(), r => r.Name);
                return innerJoin;
            }
        }

        public RoadEditWizardSourceModel GetRoadEditModel(int roadNetworkId, List<int> featuresIds)
        {
            return RoadNetworkSpeedHelper.GetRoadEditModel(roadNetworkId, featuresIds);
        }

        public RoadNetworkFeaturePropertiesModel GetRoadNetworkFeaturePropertiesModel(int roadNetworkId, int roadFeatureId)
        {
            // Loads the stored feature first and then builds the full model through the contract
            // overload below.
            return GetRoadNetworkFeaturePropertiesModel(roadNetworkId, GetFeatureById(roadNetworkId, roadFeatureId));
        }

        /// <summary>
        /// Builds a model for a newly drawn shape from the first feature's WKT, with no feature
        /// contract, selected type or neighbours. First throws on an empty collection.
        /// </summary>
        public RoadNetworkFeaturePropertiesModel GetRoadNetworkFeaturePropertiesModel(int roadNetworkId, FeatureCollection featureCollection)
        {
            var location = featureCollection.First().GetWellKnownText().ToSqlGeometry();
            return GetRawRoadNetworkFeaturePropertiesModel(location, roadNetworkId);
        }

        /// <summary>
        /// Builds the model for an existing feature. Location is replaced with the stored
        /// LocationGeometry, not the contract's, and Single throws when the row is missing. The
        /// neighbour links are read for the restriction editor.
        /// </summary>
        public RoadNetworkFeaturePropertiesModel GetRoadNetworkFeaturePropertiesModel(int roadNetworkId, RoadNetworkFeatureContract networkFeatureContract)
        {
            var roadNetworkFeaturePropertiesModel = GetRawRoadNetworkFeaturePropertiesModel(networkFeatureContract.Location, roadNetworkId);
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                roadNetworkFeaturePropertiesModel.Location = dbContext.RoadNetworkFeatures.Where(x => x.RoadNetworkId == roadNetworkId).Single(x => x.RoadFeatureId == networkFeatureContract.RoadFeatureId).LocationGeometry;
                roadNetworkFeaturePropertiesModel.NeighboursRoadLinks = FindNeighboursRoadLinkIds(roadNetworkId, networkFeatureContract.RoadFeatureId);
            }

            // SelectedRoadType stays unset when no road type has the feature's code. Single throws
            // if more than one type shares the code.
            if (roadNetworkFeaturePropertiesModel.RoadTypes.Any(x => x.Code == networkFeatureContract.Code))
            {
                roadNetworkFeaturePropertiesModel.SelectedRoadType = roadNetworkFeaturePropertiesModel.RoadTypes.Single(x => x.Code == networkFeatureContract.Code);
            }
            roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract = networkFeatureContract;
            return roadNetworkFeaturePropertiesModel;
        }

        /// <summary>
        /// Saves a network header and its features and returns the new RoadNetworkId, or -1 when
        /// mapping produced no entity. The header is saved first so its generated id can stamp
        /// every feature row. The status becomes Active on success. A cancelled feature insert sets
        /// it to InActive before rethrowing; any other exception leaves this method without a
        /// status call.
        /// </summary>
        public int InsertContract(RoadNetworkContract roadNetworkContract, int internalProjection, int externalProjection, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // 1
                if (roadNetworkContract.Extent != null)
                {
                    // Only the extent is projected here. Feature geometries are projected inside
                    // InsertRoadNetworkFeaturesContract.
                    roadNetworkContract.Extent = new Feature(roadNetworkContract.Extent).Project(new ProjectionArgs(internalProjection, externalProjection)).GetWellKnownText();
                }

                // 2
                var roadNetworkEntity = MapToEntityObject(roadNetworkContract);
                if (roadNetworkEntity == null) return -1;

                dbContext.RoadNetworks.Add(roadNetworkEntity);
                // SaveChanges fills in the generated RoadNetworkId that every later step uses.
                dbContext.SaveChanges();

                // 3
                if (roadNetworkContract.RoadNetworkFeatures == null || !roadNetworkContract.RoadNetworkFeatures.Any())
                {
                    // A header without features is activated at once, and the shrink step is
                    // skipped.
                    SetStatus(RowStatus.Active, roadNetworkEntity.RoadNetworkId);
                    return roadNetworkEntity.RoadNetworkId;
                }

                // 4
                try
                {
                    InsertRoadNetworkFeaturesContract(roadNetworkEntity.RoadNetworkId, roadNetworkContract.RoadNetworkFeatures, internalProjection, externalProjection, busyMessage, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    // Uses this method's open context so the header is marked inactive before the
                    // cancellation reaches the caller.
                    SetStatus(RowStatus.InActive, roadNetworkEntity.RoadNetworkId, dbContext);
                    throw;
                }

                // 5
                SetStatus(RowStatus.Active, roadNetworkEntity.RoadNetworkId);

                // 6
                DatabaseService.ShrinkActiveProjectDb();

                return roadNetworkEntity.RoadNetworkId;
            }
        }

        /// <summary>
        /// Projects and bulk-inserts an import's features in chunks, then validates the row count
        /// against the collection size, rebuilds the spatial index, and inserts every feature's
        /// restrictions together. Each contract's Location is replaced in place with its projected
        /// geometry.
        /// </summary>
        public void InsertRoadNetworkFeaturesContract(int roadNetworkId, ICollection<RoadNetworkFeatureContract> roadNetworkFeatures, int internalProjection, int externalProjection, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            using (DbContextFactory.CreateContextBasedonActiveProject())
            {
                var geoms = roadNetworkFeatures.Select(x => x.Location).ToList();

                // Projection is skipped when both projections are equal. Otherwise the result list
                // is read by position, so item n belongs to the nth feature enumerated below.
                var projectedItems = internalProjection == externalProjection ? geoms : geoms.Project(new ProjectionArgs(internalProjection, externalProjection));

                var table = BulkCopyService.CreateTable("dbo.RoadNetworkFeature");
                BulkCopyService.NumberOfRecords = roadNetworkFeatures.Count;
                int index = 0;
                foreach (var roadNetworkFeature in roadNetworkFeatures.WithCancellation<RoadNetworkFeatureContract>(cancellationToken))
                {
                    roadNetworkFeature.Location = projectedItems[index++];
                    AddRowToTable(
                       table,
                     roadNetworkId,
                        roadNetworkFeature,
                        -1, cancellationToken);


                    int chunkSize = SettingsService.GetBulkCopyChunkSize();
                    // Same chunking as the restriction insert. For example, 2500 features with a
                    // chunk of 1000 are written at 1000 and 2000 and after the loop.
                    if (table.Rows.Count == chunkSize)
                    {
                        BulkCopyService.CopyData(table, false, 0, busyMessage, cancellationToken);
                        table.Rows.Clear();
                    }
                }
                if (table.Rows.Count > 0)
                {
                    BulkCopyService.CopyData(table, false, 0, busyMessage, cancellationToken);
                }
                BulkCopyService.ClearNotifications();

                // The expected count is the collection's full size, including any Code 2 features
                // that AddRowToTable dropped.
                DatabaseService.ValidateFeatures(roadNetworkId, "dbo.RoadNetworkFeature", roadNetworkFeatures.Count, SettingsService.GetBulkCopyChunkSize());

                DatabaseService.RebuildSpatialIndex("dbo.RoadNetwork".ToString(), busyMessage);

                // Restrictions from all features are merged into one list, so their
                // RoadFeatureRestrictionId runs from 1 across the whole network.
                InsertRoadNetworkFeatureRestrictionsContract(roadNetworkId, roadNetworkFeatures.Where(contract => contract.RoadNetworkFeatureRestrictions != null && contract.RoadNetworkFeatureRestrictions.Any()).SelectMany(contract => contract.RoadNetworkFeatureRestrictions).ToList(), busyMessage, cancellationToken);

            }
        }

        /// <summary>
        /// Inserts features and then restrictions, each with one SqlBulkCopy from a table built
        /// fully in memory. Geometry is not projected and the row count is not validated.
        /// Cancellation is checked while rows are built and once between the two copies.
        /// </summary>
        public void InsertRoadNetworkFeaturesContract(int roadNetworkId, ICollection<RoadNetworkFeatureContract> roadNetworkFeatures, IBusyMessage busyMessage, CancellationToken cancellationToken)
        {
            DataTable roadNetworkFeaturesTable = BulkCopyService.CreateTable("dbo.RoadNetworkFeature");

            foreach (var roadNetworkFeature in roadNetworkFeatures.WithCancellation<RoadNetworkFeatureContract>(cancellationToken))
            {
                AddRowToTable(
                    roadNetworkFeaturesTable,
                    roadNetworkId,
                    roadNetworkFeature,
                    -1, cancellationToken);
            }

            // Held as a double so the progress percentage below uses floating-point division.
            double numberOfRecords = roadNetworkFeatures.Count;

            using (var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection)
            {
                connection.Open();
                using (var bulk = new SqlBulkCopy(connection))
                {
                    bulk.DestinationTableName = "dbo.RoadNetworkFeature";
                    // For example, 8000 of 20000 rows reports 40. The handler calls busyMessage
                    // without a null check, so a null busyMessage throws once 4000 rows have been
                    // copied.
                    bulk.SqlRowsCopied += (sender, e) =>
                    {
                        var temp = Math.Round(e.RowsCopied / numberOfRecords * 100);
                        busyMessage.ChangeNotificationMessage(string.Format(Settings.Default.SaveOnDBRecords, temp, e.RowsCopied, numberOfRecords, "RoadNetworkFeature"));
                    };
                    bulk.BatchSize = 4000;
                    bulk.NotifyAfter = 4000;
                    // A timeout of 0 lets the bulk copy run with no time limit.
                    bulk.BulkCopyTimeout = 0;
                    bulk.WriteToServer(roadNetworkFeaturesTable);
                }
                connection.Close();
            }

            var restrictionContracts = roadNetworkFeatures.Where(contract => contract.RoadNetworkFeatureRestrictions != null && contract.RoadNetworkFeatureRestrictions.Any()).SelectMany(contract => contract.RoadNetworkFeatureRestrictions).ToList();

            cancellationToken.ThrowIfCancellationRequested();

            // When no feature carries restrictions, the method ends after the feature copy.
            if (!restrictionContracts.Any()) return;

            DataTable roadNetworkFeatureRestrictionTable = BulkCopyService.CreateTable("dbo.RoadNetworkFeatureRestriction");

            int i = 0;
            foreach (var roadNetworkFeature in restrictionContracts.WithCancellation<RoadNetworkFeatureRestrictionContract>(cancellationToken))
            {
                roadNetworkFeatureRestrictionTable.Rows.Add(
                    new RoadNetworkFeatureRestriction()
                    {
                        RoadNetworkId = roadNetworkId,
                        RoadFeatureId = roadNetworkFeature.RoadFeatureId,
                        RoadFeatureRestrictionId = ++i,
                        Instruction = roadNetworkFeature.Instruction,
                        EffectedHead = roadNetworkFeature.EffectedHead,
                        SecondLinkId = roadNetworkFeature.SecondLinkId,
                        SecondLinkEffectedHead = roadNetworkFeature.SecondLinkEffectedHead

                    }.AsDataRow(roadNetworkFeatureRestrictionTable, cancellationToken));
            }
            using (var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection)
            {
                connection.Open();
                using (var bulk = new SqlBulkCopy(connection))
                {
                    bulk.DestinationTableName = "dbo.RoadNetworkFeatureRestriction";
                    bulk.WriteToServer(roadNetworkFeatureRestrictionTable);
                }
                connection.Close();
            }
            roadNetworkFeatureRestrictionTable.Clear();
        }

        /// <summary>
        /// Checks that no other feature in the same network already uses the contract's RoadLinkId.
        /// A feature with a positive id leaves itself out of the check, so saving it unchanged
        /// passes. A new feature (id 0 or less) fails on any match.
        /// </summary>
        public bool IsRoadLinkUnique(RoadNetworkFeaturePropertiesModel roadNetworkFeaturePropertiesModel)
        {
            if (roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadFeatureId > 0)
            {
                using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    if (dbContext.RoadNetworkFeatures.Any(x => x.RoadNetworkId == roadNetworkFeaturePropertiesModel.RoadNetworkId && x.RoadFeatureId != roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadFeatureId && x.RoadLinkId == roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadLinkId))
                    {
                        return false;
                    }
                }
            }
            else
            {
                using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    if (dbContext.RoadNetworkFeatures.Any(x => x.RoadNetworkId == roadNetworkFeaturePropertiesModel.RoadNetworkId && x.RoadLinkId == roadNetworkFeaturePropertiesModel.RoadNetworkFeatureContract.RoadLinkId))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Searches a network's features with optional substring filters on name, link id and USRN,
        /// combined with AND. Empty filters are ignored, so all three empty returns every feature.
        /// Restrictions are included, and each result is wrapped in a SelectionItem with 0.
        /// </summary>
        public List<SelectionItem<RoadNetworkFeatureContract>> SearchByNameAndRoadLinkId(int roadNetworkId, string roadName, string roadLinkId, string usrn)
        {
            List<RoadNetworkFeature> result;
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var featureQuery = dbContext.RoadNetworkFeatures.Include(r => r.RoadNetworkFeatureRestrictions).Where(x => x.RoadNetworkId == roadNetworkId);

                if (!string.IsNullOrEmpty(roadName))
                {
                    featureQuery = featureQuery.Where(x => x.Name.Contains(roadName));
                }

                if (!string.IsNullOrEmpty(roadLinkId))
                {
                    featureQuery = featureQuery.Where(x => x.RoadLinkId.Contains(roadLinkId));
                }

                if (!string.IsNullOrEmpty(usrn))
                {
                    featureQuery = featureQuery.Where(x => x.USRN.Contains(usrn));
                }

                // AsNoTracking loads the rows without change tracking, since they are only mapped
                // and returned.
                result = featureQuery.AsNoTracking().ToList();
            }
            return Mapper.Map<List<RoadNetworkFeatureContract>>(result).Select(rf => new SelectionItem<RoadNetworkFeatureContract>(rf, 0)).ToList();
        }

        public void TrafficMaster(TrafficMasterImportingSource trafficMasterImportingSource, int roadNetworkId)
        {
            _trafficMasterCrudService.TrafficMaster(trafficMasterImportingSource, roadNetworkId);
        }

        /// <summary>
        /// Changes only the name and description of the header whose id is given as text.
        /// Convert.ToInt32 throws when the text is not a number.
        /// </summary>
        public void Update(SpitfirerHeaderInformation spitfirerHeaderInformation)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                int id = Convert.ToInt32(spitfirerHeaderInformation.Id);
                RoadNetwork roadNetwork = dbContext.RoadNetworks.Find(id);
                roadNetwork.Name = spitfirerHeaderInformation.Name;
                roadNetwork.Description = spitfirerHeaderInformation.Description;
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Stores the extent text exactly as given, with no projection, unlike InsertContract. A
        /// missing header changes nothing.
        /// </summary>
        public void UpdateExtent(RoadNetworkContract network)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var roadNetwork = dbContext.RoadNetworks.Find(network.HeaderId);
                if (roadNetwork != null)
                {
                    roadNetwork.Extent = network.Extent;
                }
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Uses only the header's id and the wizard's speed list.
        /// </summary>
        public void UpdateRoadNetworkSpeeds(RoadNetworkContract roadNetworkContract, RoadEditWizardSourceModel roadEditWizardSourceModel)
        {
            RoadNetworkSpeedHelper.UpdateRoadNetworkSpeeds(roadNetworkContract.HeaderId, roadEditWizardSourceModel.Speeds);
        }

        public void UpdateRoadNetworkSpeeds(RoadEditWizardSourceModel roadEditWizardSourceModel)
        {
            RoadNetworkSpeedHelper.UpdateRoadNetworkSpeeds(roadEditWizardSourceModel);
        }

        //Create RoadNetworkColumns Dictionary
        public static Dictionary<RoadNetworkColumns, string> CreateColumnMapper(RoadImporterSource wizardSource)
        {
            var columnMapper = new Dictionary<RoadNetworkColumns, string>();

            if (!string.IsNullOrEmpty(wizardSource.SelectedRoadLinkId))
                columnMapper.Add(RoadNetworkColumns.RoadLinkId, wizardSource.SelectedRoadLinkId);
            if (!string.IsNullOrEmpty(wizardSource.SelectedNameColumn))
                columnMapper.Add(RoadNetworkColumns.Name, wizardSource.SelectedNameColumn);
            if (!string.IsNullOrEmpty(wizardSource.SelectedCodeColumn))
                columnMapper.Add(RoadNetworkColumns.Code, wizardSource.SelectedCodeColumn);
            if (!string.IsNullOrEmpty(wizardSource.SelectedDirectionColumn))
                columnMapper.Add(RoadNetworkColumns.Direction, wizardSource.SelectedDirectionColumn);
            if (!string.IsNullOrEmpty(wizardSource.SelectedNumberColumn))
                columnMapper.Add(RoadNetworkColumns.Number, wizardSource.SelectedNumberColumn);

            if (!string.IsNullOrEmpty(wizardSource.SelectedCarSpeed))
                columnMapper.Add(RoadNetworkColumns.CarSpeed, wizardSource.SelectedCarSpeed);
            if (!string.IsNullOrEmpty(wizardSource.SelectedReverseCarSpeed))
                columnMapper.Add(RoadNetworkColumns.ReverseCarSpeed, wizardSource.SelectedReverseCarSpeed);

            if (!string.IsNullOrEmpty(wizardSource.SelectedCar2))
                columnMapper.Add(RoadNetworkColumns.Car2, wizardSource.SelectedCar2);
            if (!string.IsNullOrEmpty(wizardSource.SelectedRevCar2))
                columnMapper.Add(RoadNetworkColumns.RevCar2, wizardSource.SelectedRevCar2);
            if (!string.IsNullOrEmpty(wizardSource.SelectedCar3))
                columnMapper.Add(RoadNetworkColumns.Car3, wizardSource.SelectedCar3);
            if (!string.IsNullOrEmpty(wizardSource.SelectedRevCar3))
                columnMapper.Add(RoadNetworkColumns.RevCar3, wizardSource.SelectedRevCar3);
            if (!string.IsNullOrEmpty(wizardSource.SelectedCar4))
                columnMapper.Add(RoadNetworkColumns.Car4, wizardSource.SelectedCar4);
            if (!string.IsNullOrEmpty(wizardSource.SelectedRevCar4))
                columnMapper.Add(RoadNetworkColumns.RevCar4, wizardSource.SelectedRevCar4);
            if (!string.IsNullOrEmpty(wizardSource.SelectedCar5))
                columnMapper.Add(RoadNetworkColumns.Car5, wizardSource.SelectedCar5);
            if (!string.IsNullOrEmpty(wizardSource.SelectedRevCar5))
                columnMapper.Add(RoadNetworkColumns.RevCar5, wizardSource.SelectedRevCar5);
            if (!string.IsNullOrEmpty(wizardSource.SelectedCar6))
                columnMapper.Add(RoadNetworkColumns.Car6, wizardSource.SelectedCar6);
            if (!string.IsNullOrEmpty(wizardSource.SelectedRevCar6))
                columnMapper.Add(RoadNetworkColumns.RevCar6, wizardSource.SelectedRevCar6);

            if (!string.IsNullOrEmpty(wizardSource.SelectedCycleSpeed))
                columnMapper.Add(RoadNetworkColumns.CycleSpeed, wizardSource.SelectedCycleSpeed);
            if (!string.IsNullOrEmpty(wizardSource.SelectedReverseCycleSpeed))
                columnMapper.Add(RoadNetworkColumns.ReverseCycleSpeed, wizardSource.SelectedReverseCycleSpeed);

            if (!string.IsNullOrEmpty(wizardSource.SelectedWalkSpeed))
                columnMapper.Add(RoadNetworkColumns.WalkSpeed, wizardSource.SelectedWalkSpeed);
            if (!string.IsNullOrEmpty(wizardSource.SelectedReverseWalkSpeed))
                columnMapper.Add(RoadNetworkColumns.ReverseWalkSpeed, wizardSource.SelectedReverseWalkSpeed);

            return columnMapper;
        }

        //Create RoadNetworkAddingArgs
        public static RoadNetworkAddingArgs CreateRoadNetworkAddingArgs(Dictionary<RoadNetworkColumns, string> columnMapper, RoadImporterSource wizardSource)
        {
            // ToDictionary builds new dictionaries, so later changes to the wizard's road type or
            // direction mappings do not reach the args.
            var roadNetworkAddingArgs = new RoadNetworkAddingArgs(
                columnMapper,
                wizardSource.RoadTypeMapper.ToDictionary(r => r.Key, r => r.Value),
                wizardSource.DirectionMapper.ToDictionary(r => r.Key, r => r.Value))
            {
                MakeActive = wizardSource.MakeActivate,
                Name = wizardSource.Name,
                Description = wizardSource.Description,
                Path = wizardSource.FileName,
                CarSpeedBothDirectionChecked = wizardSource.CarSpeedBothDirectionChecked,
                Car2BothDirectionChecked = wizardSource.Car2BothDirectionChecked,
                Car3BothDirectionChecked = wizardSource.Car3BothDirectionChecked,
                Car4BothDirectionChecked = wizardSource.Car4BothDirectionChecked,
                Car5BothDirectionChecked = wizardSource.Car5BothDirectionChecked,
                Car6BothDirectionChecked = wizardSource.Car6BothDirectionChecked,
                CycleSpeedBothDirectionChecked = wizardSource.CycleSpeedBothDirectionChecked,
                WalkSpeedBothDirectionChecked = wizardSource.WalkSpeedBothDirectionChecked
            };
            return roadNetworkAddingArgs;
        }

        public static RoadNetworkAddingArgs CreateRoadNetworkAddingArgs(Dictionary<RoadNetworkColumns, string> columnMapper, RoadImporterSource wizardSource, int internalProjection, int externalProjection)
        {
            // Same as the overload above, with the internal and external projections also passed
            // to the args constructor.
            var roadNetworkAddingArgs = new RoadNetworkAddingArgs(
                columnMapper,
                wizardSource.RoadTypeMapper.ToDictionary(r => r.Key, r => r.Value),
                wizardSource.DirectionMapper.ToDictionary(r => r.Key, r => r.Value), internalProjection, externalProjection)
            {
                MakeActive = wizardSource.MakeActivate,
                Name = wizardSource.Name,
                Description = wizardSource.Description,
                Path = wizardSource.FileName,
                CarSpeedBothDirectionChecked = wizardSource.CarSpeedBothDirectionChecked,
                Car2BothDirectionChecked = wizardSource.Car2BothDirectionChecked,
                Car3BothDirectionChecked = wizardSource.Car3BothDirectionChecked,
                Car4BothDirectionChecked = wizardSource.Car4BothDirectionChecked,
                Car5BothDirectionChecked = wizardSource.Car5BothDirectionChecked,
                Car6BothDirectionChecked = wizardSource.Car6BothDirectionChecked,
                CycleSpeedBothDirectionChecked = wizardSource.CycleSpeedBothDirectionChecked,
                WalkSpeedBothDirectionChecked = wizardSource.WalkSpeedBothDirectionChecked
            };
            return roadNetworkAddingArgs;
        }

        public IList<RoadTypeContract> GetAllRoadTypes()
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Selecting with a method group makes the mapping run in memory as rows are read.
                // ToList finishes before the context is disposed.
                return dbContext.RoadTypes.Select(Mapper.Map<RoadType, RoadTypeContract>).ToList();
            }
        }

        public RoadNetwork GetById(int id)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Single throws when no network has this id. The entity is returned after its
                // context has been disposed.
                return dbContext.RoadNetworks.Single(x => x.RoadNetworkId == id);
            }
        }

        /// <summary>
        /// Sets the header's RowStatus through the base class. The optional context lets
        /// InsertContract reuse its own open context when it marks a network inactive.
        /// </summary>
        public void SetStatus(RowStatus status, int headerId, ITRACCDbContext dbContext = null)
        {
            SetRecordHeaderFlag<RoadNetwork>(status, headerId, dbContext);
        }
        #endregion Implementation of IRoadNetworkService
    }
}
