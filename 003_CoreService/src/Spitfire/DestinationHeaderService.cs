/*
 * Creates, stores and reads destination headers, which are named sets of destination points kept
 * in the active project's database. Points come from an imported data table, from drawn features,
 * or from an area shape file through base-class helpers. The drawing and shape-file paths number
 * the points from 1 and hand the header to Insert. Insert computes the extent, saves the header
 * row to get its id, stores the points through the resolved IDestinationService, and marks the
 * header Active, or Canceled if the operation is canceled. The remaining methods query or rename
 * headers, each in its own short-lived context.
 */
using System;
using System.Linq;
using AutoMapper;

using PointMap;
using PointMap.Geometry;

using GARLELIO.Services.Data.Contract.Entities;

using Core.Contract.Controls.Notification;
using Core.Contract.Extensions;
using Core.Contract.ImportingSources;

using Core.Contract.Params;

using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;

using GARLELIO.Services.Data.Entities;

using Core.Contract.Interfaces.Spitfire;
using Core.Contract.IGeoCoder;
using Core.Contract.Spitfire.ObservableObjects;
using GARLELIO.Services.Data.Contract;
using ThinkGeo.Core;
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Data;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// Provides services for managing origin destination data
    /// </summary>
    public class DestinationHeaderService : ODFeatureService<DestinationContract>, Core.Contract.Interfaces.Spitfire.IDestinationHeaderService
    {
        /// <summary>
        /// Resolved from the Autofac container in the constructor. Insert uses it to store the
        /// points once the header row exists.
        /// </summary>
        private IDestinationService _destinationService;

        public DestinationHeaderService() 
        {
            _destinationService = Core.Common.AutofacDependencyInjector.ResolveService<IDestinationService>();
        }

        /// <summary>
        /// Turns every row of args.DataTable into a DestinationContract and wraps the list in a
        /// header that carries the import's name and description. Nothing is saved here and no
        /// projections are set.
        /// </summary>
        public static ODHeader<DestinationContract> GetDestinationHeader(GeocoderArgs args, DestinationImportingSource inputHeader, CancellationToken cancellationToken = default)
        {
            var contractList = new List<DestinationContract>();
            var index = 1;
            // BasemapHeader imports read coordinates from the configured X and Y columns. Any
            // other geocoder takes them from the PointShape stored in the shape column.
            if (inputHeader.Geocoder == Core.Common.Enumerations.Geocoder.BasemapHeader)
            {
                foreach (System.Data.DataRow row in args.DataTable.Rows)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    double x, y;
                    var stringXy = row[inputHeader.XColumn].ToString();
                    try { x = Convert.ToDouble(stringXy); }
                    catch (Exception) { x = 0; }

                    try { y = Convert.ToDouble(row[inputHeader.YColumn].ToString()); }
                    catch (Exception) { y = 0; }

                    // index++ numbers the rows in table order: the first row gets 1, the second 2,
                    // and so on.
                    contractList.Add(DestinationService.DataTableRowToDestination(inputHeader, index++, row, x, y));
                }
            }
            else
            {
                // Shape-column coordinates are passed as doubles, so fractional parts are kept: a
                // point at 12.7, 3.9 is stored as 12.7, 3.9.
                contractList.AddRange(args.DataTable.Rows.Cast<System.Data.DataRow>().Select(row => new { row, point = row[args.ShapeColumnName] as ThinkGeo.Core.PointShape }).Select(a => DestinationService.DataTableRowToDestination(inputHeader, index++, a.row, a.point.X, a.point.Y)));
            }

            // The point list keeps row order, so Points[0] is the first table row.
            var header = new ODHeader<DestinationContract>()
            {
                Name = inputHeader.HeaderName,
                Description = inputHeader.HeaderDescription,
                Points = contractList
            };

            return header;

        }

        /// <summary>
        /// Reprojects every point in place from InternalProjection to ExternalProjection, and
        /// returns at once when the two are equal. Results are written back by position, so this
        /// relies on Project returning the same count in the same order: the third projected point
        /// overwrites the third contract's coordinates.
        /// </summary>
        private static void ApplyProjection(ODHeader<DestinationContract> headerContract)
        {
            if (headerContract.InternalProjection == headerContract.ExternalProjection)
                return;

            var points = headerContract.Points.Select(contract => new BasemapPoint(contract.XCoord, contract.YCoord)).ToList(); ;
            var projArgs = new ProjectionArgs(headerContract.InternalProjection, headerContract.ExternalProjection);
            var transformedPoints = points.Project(projArgs).ToList();

            var i = 0;
            foreach (var transformedPoint in transformedPoints)
            {
                var point = headerContract.Points[i++];
                point.XCoord = transformedPoint.XCoord;
                point.YCoord = transformedPoint.YCoord;
            }
        }

        /// <summary>
        /// Turns the drawn features into points with PrepareDrawnPoints, using the given distance,
        /// and copies both projections onto the header. It then numbers the points 1..n as
        /// DestinationId and saves the header, returning the new header id from Insert.
        /// </summary>
        public override int AddODFromDrawingFeatures(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams,
            IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            var headerContract = PrepareDrawnPoints(addODFromDrawingFeaturesParams.DrawingFeatures,
                addODFromDrawingFeaturesParams.Name, addODFromDrawingFeaturesParams.Distance, cancellationToken);

            headerContract.InternalProjection = addODFromDrawingFeaturesParams.InternalProjection;
            headerContract.ExternalProjection = addODFromDrawingFeaturesParams.ExternalProjection;

            var index = 1;
            headerContract.Points.ForEach(o => o.DestinationId = index++);

            // The last cancellation check before saving. After this point, a cancellation raised
            // while the points are stored makes Insert mark the header Canceled and rethrow.
            cancellationToken.ThrowIfCancellationRequested();

            return Insert(headerContract, busyMessage, cancellationToken);
        }

        /// <summary>
        /// Follows the same sequence as AddODFromDrawingFeatures, but builds the points with
        /// PrepareDrawnPointsCentroid, which takes no distance.
        /// </summary>
        public override int AddODFromDrawingFeaturesCentroid(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams,
            IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            var headerContract = PrepareDrawnPointsCentroid(addODFromDrawingFeaturesParams.DrawingFeatures,
                addODFromDrawingFeaturesParams.Name, cancellationToken);
            headerContract.InternalProjection = addODFromDrawingFeaturesParams.InternalProjection;
            headerContract.ExternalProjection = addODFromDrawingFeaturesParams.ExternalProjection;

            var index = 1;
            headerContract.Points.ForEach(o => o.DestinationId = index++);

            cancellationToken.ThrowIfCancellationRequested();

            return Insert(headerContract, busyMessage, cancellationToken);
        }

        public override ODHeader<DestinationContract> AddPointsByAreaShapeFile(
            AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileParams, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default)
        {
            // The base call receives a fresh args object built from the caller's five values, then
            // returns the unsaved header and its points.
            var odHeader = base.AddPointsByAreaShapeFile(
                new AddPointsByAreaShapeFileArgs(addPointsByAreaShapeFileParams.FileAddress,
                    addPointsByAreaShapeFileParams.Name, addPointsByAreaShapeFileParams.Distance,
                    addPointsByAreaShapeFileParams.InternalProjection,
                    addPointsByAreaShapeFileParams.ExternalProjection),
                busyMessage, cancellationToken);

            var index = 1;
            odHeader.Points.ForEach(o => o.DestinationId = index++);

            cancellationToken.ThrowIfCancellationRequested();
            // Unlike the drawing paths, this writes the saved id back onto the returned header, so
            // the caller gets both the points and the new HeaderId.
            odHeader.HeaderId = Insert(odHeader, busyMessage, cancellationToken);

            return odHeader;
        }

        public override ODHeader<DestinationContract> AddCenterPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileParams,
            IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            // Mirrors AddPointsByAreaShapeFile, but takes its points from the base centre-point
            // method.
            var odHeader = base.AddCenterPointsByAreaShapeFile(
                new AddPointsByAreaShapeFileArgs(addPointsByAreaShapeFileParams.FileAddress, addPointsByAreaShapeFileParams.Name, addPointsByAreaShapeFileParams.Distance, addPointsByAreaShapeFileParams.InternalProjection, addPointsByAreaShapeFileParams.ExternalProjection), busyMessage, cancellationToken);
            var index = 1;
            odHeader.Points.ForEach(o => o.DestinationId = index++);

            cancellationToken.ThrowIfCancellationRequested();
            odHeader.HeaderId = Insert(odHeader, busyMessage, cancellationToken);

            return odHeader;
        }

        public IList<ODHeader<DestinationContract>> GetAll()
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Lists only Active headers, newest id first, so headers marked Canceled by Insert
                // never appear.
                var destHeaders = context.DestinationHeaders.Where(x => x.Status == RowStatus.Active).OrderByDescending(x => x.DestinationHeaderId).ToList();
                var destHeaderContractList = new List<ODHeader<DestinationContract>>();

                foreach (var destinationHeader in destHeaders)
                {
                    var destinationHeaderContract = new ODHeader<DestinationContract>();
                    Mapper.Map(destinationHeader, destinationHeaderContract);

                    // Runs one count query per header inside the same context, so NumberOfItems
                    // reflects the stored point rows.
                    destinationHeaderContract.NumberOfItems = context.Destinations.Count(n => n.DestinationHeaderId == destinationHeader.DestinationHeaderId);
                    destHeaderContractList.Add(destinationHeaderContract);
                }

                return destHeaderContractList.ToList();
            }
        }

        public IEnumerable<DestinationContract> GetByDestinationHeader(int destinationHeaderId)
        {
            List<Destination> destinationList;
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The rows are fully loaded before the context is disposed. The mapping below is
                // deferred, so every enumeration of the returned sequence creates new contract
                // objects.
                destinationList = context.Destinations.Where(n => n.DestinationHeaderId == destinationHeaderId).AsParallel().ToList();
            }

            return destinationList.Select(destination => new { destination, contractOrigin = new DestinationContract() }).Select(a => Mapper.Map(a.destination, a.contractOrigin));
        }

        public string GetNameById(int? destinationHeaderId)
        {
            // A null id returns "" without touching the database. An id with no matching header
            // also returns "" through the ?? fallback.
            if (destinationHeaderId == null)
                return "";

            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return context.DestinationHeaders.Where(x => x.DestinationHeaderId == destinationHeaderId).Select(x => x.Name)
                    .SingleOrDefault() ?? "";
            }
        }

        public int GetNumberOfItems(int destinationHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Counts the point rows directly and does not check the header's status.
                return context.Destinations.Count(x => x.DestinationHeaderId == destinationHeaderId);
            }

        }

        public int Insert(ODHeader<DestinationContract> headerContract, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {

            // The extent is a rectangle whose upper-left corner is (min X, max Y) and whose
            // lower-right corner is (max X, min Y), stored as well-known text. For points (2,5)
            // and (8,1) it runs from (2,5) to (8,1). With no points, Extent is left unchanged.
            if (headerContract.Points.Any())
                headerContract.Extent = new RectangleShape(
                    headerContract.Points.MinBy(o => o.XCoord).XCoord,
                    headerContract.Points.MaxBy(o => o.YCoord).YCoord,
                    headerContract.Points.MaxBy(o => o.XCoord).XCoord,
                    headerContract.Points.MinBy(o => o.YCoord).YCoord).GetWellKnownText();

            var odHeaderEntity = new DestinationHeader();
            Mapper.Map(headerContract, odHeaderEntity);

            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                try
                {
                    // SaveChanges must run before InsertRange, because only then does
                    // odHeaderEntity carry the DestinationHeaderId that the points are linked to.
                    context.DestinationHeaders.Add(odHeaderEntity);
                    context.SaveChanges();

                    _destinationService.InsertRange(new InsertRangeArgs(headerContract.Points, odHeaderEntity.DestinationHeaderId, headerContract.InternalProjection, headerContract.ExternalProjection), busyMessage, cancellationToken);
                    // The header is marked Active only after all points are stored, and GetAll
                    // lists only Active headers.
                    SetStatus(RowStatus.Active, odHeaderEntity.DestinationHeaderId);
                }
                catch (OperationCanceledException)
                {
                    // On cancellation the header row stays in the database, marked Canceled, and
                    // the exception propagates, which skips the spatial index rebuild. Any other
                    // exception propagates with no status change.
                    SetStatus(RowStatus.Canceled, odHeaderEntity.DestinationHeaderId);
                    throw;
                }

                // Runs only after a successful insert, once the header row with its extent is
                // stored.
                DatabaseService.RebuildSpatialIndex("dbo.DestinationHeader", busyMessage);
            }

            return odHeaderEntity.DestinationHeaderId;
        }

        public void Update(SpitfirerHeaderInformation spitfirerHeaderInformation)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Single throws when no header has this id, and in that case nothing is saved.
                var id = Convert.ToInt32(spitfirerHeaderInformation.Id);
                var destinationHeader = context.DestinationHeaders.Single(x => x.DestinationHeaderId == id);
                destinationHeader.Name = spitfirerHeaderInformation.Name;
                destinationHeader.Description = spitfirerHeaderInformation.Description;
                context.SaveChanges();
            }

        }

        public void SetStatus(RowStatus status, int headerId, ITRACCDbContext dbContext = null)
        {
            // Insert calls this with no context, so the status change is not tied to Insert's own
            // context.
            SetRecordHeaderFlag<DestinationHeader>(status, headerId, dbContext);
        }

    }
}
