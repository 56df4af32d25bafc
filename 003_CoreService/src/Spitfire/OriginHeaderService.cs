/*
 * Turns imported table rows, drawn features or area shapefiles into origin headers and stores
 * them, and reads stored headers and origins back for the active project. Each creating path
 * builds an in-memory header of points, numbers the points from 1 and hands the header to Insert.
 * Insert writes the header row first, then the origins through the origin service, then marks the
 * header Active. If the work is cancelled, it marks the header Inactive instead, and the read
 * methods only list Active headers. Every query opens its own short-lived context on the active
 * project's database.
 */
using Basemap.IO.Core.Extensions;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using PointMap;
using PointMap.Geometry;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using ThinkGeo.Core;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;
using Core.Common;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.ImportingSources;
using Core.Contract.IGeoCoder;
using AutoMapper;

namespace Core.Service.Spitfire
{
    public class OriginHeaderService : ODFeatureService<Core.Contract.Spitfire.OriginContract>, IOriginHeaderService, IHeaderedService
    {
        /// <summary>
        /// Resolved from the container in the constructor rather than passed in; Insert needs it to
        /// write the point rows under a saved header.
        /// </summary>
        private IOriginService _originService;

        public OriginHeaderService()
        {
            _originService = AutofacDependencyInjector.ResolveService<IOriginService>();
        }

        /// <summary>
        /// Returns an empty header when the source is not an OriginImportingSource. The same index
        /// counter is passed by ref to every row, so whatever GetOriginContract does to it carries
        /// over to the next row. AddRange enumerates the lazy Select at once, which keeps the
        /// counter in row order.
        /// </summary>
        public static ODHeader<OriginContract> GetHeader(GeocoderArgs args)
        {
            if (!(args.Source is OriginImportingSource inputHeader))
            {
                return new ODHeader<OriginContract>();
            }
            var contractList = new List<OriginContract>();
            int index = 1;
            if (inputHeader.Geocoder == Core.Common.Enumerations.Geocoder.None)
            {
                contractList.AddRange(args.DataTable.Rows.Cast<DataRow>().Select(row =>
                {
                    return OriginService.GetOriginContract(row, inputHeader, ref index);
                }));
            }
            else
            {
                // The shape column is read with 'as', so a null or non-PointShape cell gives null
                // and that row is dropped. Points can therefore be fewer than the table's rows.
                contractList.AddRange(args.DataTable.Rows.Cast<DataRow>().Select(row => new
                {
                    row,
                    point = row[args.ShapeColumnName] as PointShape
                }).Where(a => a.point != null)
                    .Select(a => {
                        return OriginService.GetOriginContract(a.point, inputHeader, a.row, ref index);
                    }));
            }

            var header = new ODHeader<OriginContract>
            {
                Name = inputHeader.HeaderName,
                Description = inputHeader.HeaderDescription,
                Points = contractList
            };
            return header;
        }

        /// <summary>
        /// Builds the header from drawn features using the given Distance and copies both
        /// projections onto it before Insert, which passes them to InsertRange. Returns the new
        /// header id.
        /// </summary>
        public override int AddODFromDrawingFeatures(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams, Core.Contract.Controls.Notification.IBusyMessage busyMessage = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            ODHeader<OriginContract> headerContract = PrepareDrawnPoints(addODFromDrawingFeaturesParams.DrawingFeatures, addODFromDrawingFeaturesParams.Name, addODFromDrawingFeaturesParams.Distance, cancellationToken);
            headerContract.InternalProjection = addODFromDrawingFeaturesParams.InternalProjection;
            headerContract.ExternalProjection = addODFromDrawingFeaturesParams.ExternalProjection;

            var index = 1;
            // Renumbers OriginId as 1..n in list order; for example, three points get 1, 2 and 3.
            headerContract.Points.ForeachWithCancellation(o => o.OriginId = index++, cancellationToken);

            return Insert(headerContract, busyMessage, cancellationToken);
        }

        /// <summary>
        /// Same flow as AddODFromDrawingFeatures, but the points come from
        /// PrepareDrawnPointsCentroid, which takes no distance.
        /// </summary>
        public override int AddODFromDrawingFeaturesCentroid(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams, Core.Contract.Controls.Notification.IBusyMessage busyMessage = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            ODHeader<OriginContract> headerContract = PrepareDrawnPointsCentroid(addODFromDrawingFeaturesParams.DrawingFeatures, addODFromDrawingFeaturesParams.Name, cancellationToken);
            headerContract.InternalProjection = addODFromDrawingFeaturesParams.InternalProjection;
            headerContract.ExternalProjection = addODFromDrawingFeaturesParams.ExternalProjection;

            var index = 1;
            headerContract.Points.ForeachWithCancellation(o => o.OriginId = index++, cancellationToken);

            return Insert(headerContract, busyMessage, cancellationToken);
        }

        public override ODHeader<OriginContract> AddPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, Core.Contract.Controls.Notification.IBusyMessage busyMessage = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The base class builds the header. This override numbers its points and persists it,
            // and stores the new id in HeaderId so the returned header refers to the saved row.
            var originHeaderContract = base.AddPointsByAreaShapeFile(addPointsByAreaShapeFileArgs, busyMessage, cancellationToken);

            var index = 1;
            originHeaderContract.Points.ForEach(o => o.OriginId = index++);

            // Checked before Insert so that no header row is written once cancellation has been
            // requested.
            cancellationToken.ThrowIfCancellationRequested();
            originHeaderContract.HeaderId = Insert(originHeaderContract, busyMessage, cancellationToken);

            return originHeaderContract;
        }

        public override ODHeader<OriginContract> AddCenterPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, Core.Contract.Controls.Notification.IBusyMessage busyMessage = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same as AddPointsByAreaShapeFile, with the points coming from the base class's
            // center-point variant.
            var originHeaderContract = base.AddCenterPointsByAreaShapeFile(addPointsByAreaShapeFileArgs, busyMessage, cancellationToken);

            var index = 1;
            originHeaderContract.Points.ForEach(o => o.OriginId = index++);

            cancellationToken.ThrowIfCancellationRequested();
            originHeaderContract.HeaderId = Insert(originHeaderContract, busyMessage, cancellationToken);

            return originHeaderContract;
        }

        /// <summary>
        /// A lazy iterator. The Active headers, newest id first, are loaded and their context
        /// disposed before the first yield. A new context then counts each header's origins as the
        /// caller advances, so every enumeration queries the database again.
        /// </summary>
        public IEnumerable<ODHeader<OriginContract>> GetAll()
        {
            List<OriginHeader> originHeaders;
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                originHeaders = dbContext.OriginHeaders.Where(x => x.Status == RowStatus.Active)
                             .OrderByDescending(x => x.OriginHeaderId).ToList();
            }

            foreach (var originHeader in originHeaders)
            {
                var headerContract = new ODHeader<OriginContract>();

                AutoMapper.Mapper.Map(originHeader, headerContract);

                using (var context = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    headerContract.NumberOfItems = context.Origins.Count(n => n.OriginHeaderId == originHeader.OriginHeaderId);
                }

                yield return headerContract;
            }
        }

        /// <summary>
        /// Origins are loaded into a list while the context is open. Because of AsParallel, that
        /// list's order is not guaranteed to follow the query order. The mapping to contracts is
        /// deferred, so each enumeration of the result creates new contract objects.
        /// </summary>
        public IEnumerable<OriginContract> GetByOriginHeader(int originHeaderId)
        {
            List<Origin> origins;
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                origins = dbContext.Origins
                             .AsNoTracking()
                             .Where(n => n.OriginHeaderId == originHeaderId)
                             .AsParallel()
                             .ToList();
            }

            return origins
                    .Select(origin => new { origin, contractOrigin = new OriginContract() })
                    .Select(a => AutoMapper.Mapper.Map(a.origin, a.contractOrigin));
        }

        /// <summary>
        /// Gives an empty string both for a null id and for an id with no header.
        /// </summary>
        public string GetNameById(int? originHeaderId)
        {
            if (originHeaderId == null)
            { 
                return "";
            }
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.OriginHeaders.Where(x => x.OriginHeaderId == originHeaderId).Select(x => x.Name).SingleOrDefault() ?? "";
            }
        }

        /// <summary>
        /// Gives 0 when no header has this id, otherwise the count of its Origins collection.
        /// </summary>
        public int GetNumberOfItems(int headerId)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.OriginHeaders.FirstOrDefault(x => x.OriginHeaderId == headerId)?.Origins.Count ?? 0;
            }
        }

        /// <summary>
        /// Find gives null for an unknown id; the entity comes back after its context has been
        /// disposed.
        /// </summary>
        public OriginHeader GetOriginHeaderById(int originHeaderId)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.OriginHeaders.Find(originHeaderId);
            }
        }

        /// <summary>
        /// Computes the extent from the points, saves the header to get its id, then inserts the
        /// origins under that id and sets the status. Returns the new OriginHeaderId.
        /// </summary>
        public int Insert(ODHeader<OriginContract> headerContract, Core.Contract.Controls.Notification.IBusyMessage busyMessage = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The extent is only set when there are points. The rectangle is built from upper-left
            // and lower-right corners; for example, points (1,5) and (3,2) give minX 1, maxY 5,
            // maxX 3, minY 2.
            if (headerContract.Points.Any())
            {
                var minX = headerContract.Points.MinBy(o => o.XCoord).XCoord;
                var maxY = headerContract.Points.MaxBy(o => o.YCoord).YCoord;
                var maxX = headerContract.Points.MaxBy(o => o.XCoord).XCoord;
                var minY = headerContract.Points.MinBy(o => o.YCoord).YCoord;

                var rectangleShape = new RectangleShape(minX, maxY, maxX, minY);

                headerContract.Extent = rectangleShape.GetWellKnownText();
            }

            var originHeader = new OriginHeader();
            Mapper.Map(headerContract, originHeader);

            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                try
                {
                    // SaveChanges must run before InsertRange because it assigns the
                    // OriginHeaderId that the origins are linked to.
                    dbContext.OriginHeaders.Add(originHeader);
                    dbContext.SaveChanges();

                    _originService.InsertRange(new InsertOriginsRangeArgs(headerContract.Points, originHeader.OriginHeaderId, headerContract.InternalProjection, headerContract.ExternalProjection), busyMessage, cancellationToken);
                    // Active is set only after every origin has been inserted.
                    SetStatus(RowStatus.Active, originHeader.OriginHeaderId, dbContext);
                }
                catch (OperationCanceledException)
                {
                    // A cancelled header is kept but marked Inactive, so GetAll no longer lists
                    // it, and the exception is rethrown. Other exceptions leave the status
                    // unchanged.
                    SetStatus(RowStatus.Inactive, originHeader.OriginHeaderId, dbContext);
                    throw;
                }

                // Only reached after a successful insert, because the cancellation path rethrows
                // first.
                DatabaseService.RebuildSpatialIndex("dbo.OriginHeader", busyMessage);
            }

            return originHeader.OriginHeaderId;
        }

        /// <summary>
        /// Id must convert to an int that names an existing header, because the result of Find is
        /// used without a check.
        /// </summary>
        public void Update(Core.Contract.Spitfire.ObservableObjects.SpitfirerHeaderInformation spitfirerHeaderInformation)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var originHeaderId = Convert.ToInt32(spitfirerHeaderInformation.Id);
                var originHeader = dbContext.OriginHeaders.Find(originHeaderId);

                originHeader.Name = spitfirerHeaderInformation.Name;
                originHeader.Description = spitfirerHeaderInformation.Description;
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Insert passes its open context here so the status change uses that same context; other
        /// callers may omit it.
        /// </summary>
        public void SetStatus(RowStatus status, int headerId, ITRACCDbContext dbContext = default(ITRACCDbContext))
        {
            this.SetRecordHeaderFlag<OriginHeader>(status, headerId, dbContext);
        }
    }
}
