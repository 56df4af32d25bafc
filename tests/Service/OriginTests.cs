/*
 * Turns a geocoded DataTable into an origin set through OriginHeaderService.GetHeader, then stores
 * that set through the context. Its origins are then searched and suspended through
 * IOriginService. Rows with no geocoded point are dropped before numbering. Suspended origins
 * leave normal searches and are listed only by GetSuspendedItems.
 */
using System;
using System.Data;
using System.Linq;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Exceptions;
using Core.Contract.IGeoCoder;
using Core.Contract.ImportingSources;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Service.Spitfire;
using ThinkGeo.Core;
using PointShape = ThinkGeo.Core.PointShape;
using GARLELIO.Services.Data.Contract.Entities;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    public class OriginTests
    {
        [Fact]
        public void A_geocoded_table_becomes_an_origin_set_whose_origins_are_found_by_name_and_suspended()
        {
            using var project = new TestProject("Origins");
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Weight", typeof(double));
            table.Columns.Add("Shape", typeof(object));
            // The Shape column holds each row's geocoded point, or DBNull where none was found.
            table.Rows.Add("Library", 2.5, new PointShape(530000, 180000));
            table.Rows.Add("Unknown postcode", 1.0, DBNull.Value);
            table.Rows.Add("Museum", 1.0, new PointShape(530100, 180200));
            // NameColumn and WeightFactorColumn pick the table columns to read, and HeaderName
            // becomes the set's name.
            var source = new OriginImportingSource { Geocoder = Geocoder.BasemapHeader, HeaderName = "Sites", NameColumn = "Name", WeightFactorColumn = "Weight" };

            // A row the geocoder found no point for is dropped and takes no number.
            var header = OriginHeaderService.GetHeader(new GeocoderArgs(table, "Postcode", "Shape", source));
            Assert.Equal("Sites", header.Name);
            // Museum is numbered 2, not 3, because the dropped row before it took no number.
            Assert.Equal(new[] { (1, "Library", 530000d, 180000d, 2.5), (2, "Museum", 530100d, 180200d, 1d) },
                header.Points.Select(p => (p.OriginId, p.Name, p.XCoord, p.YCoord, p.WeightFactor)));

            // Storing the set bulk-copies on SQL Server, so its rows go in through the context.
            int headerId;
            using (var context = project.Context())
            {
                var entity = new Entities.OriginHeader { Name = header.Name, CreatedOn = DateTime.Now, Status = RowStatus.Active };
                context.OriginHeaders.Add(entity);
                context.SaveChanges();
                // The header id generated on save links each origin added below to its set.
                headerId = entity.OriginHeaderId;
                foreach (var point in header.Points)
                    context.Origins.Add(new Entities.Origin { OriginHeaderId = headerId, OriginId = point.OriginId, Name = point.Name, WeightFactor = point.WeightFactor });
                context.SaveChanges();
            }

            var origins = AutofacDependencyInjector.ResolveService<IOriginService>();
            // "use" matches Museum only, so Search matches part of the name.
            var museum = Assert.Single(origins.Search(headerId, new OriginContract { Name = "use" }));
            Assert.Equal((2, "Museum"), (museum.OriginId, museum.Name));

            museum.Suspend = true;
            origins.UpdateSuspend(museum);
            Assert.Equal(new[] { "Museum" }, origins.GetSuspendedItems(headerId).Select(o => o.Name));
            Assert.Empty(origins.Search(headerId, new OriginContract { Name = "use" }));
            // With Museum suspended, an empty filter returns only Library.
            Assert.Equal(new[] { "Library" }, origins.Search(headerId, new OriginContract()).Select(o => o.Name));

            // Origin 3 was never stored, so suspending it throws CoreGenericException.
            Assert.Throws<CoreGenericException>(() => origins.UpdateSuspend(new OriginContract { OriginHeaderId = headerId, OriginId = 3, Suspend = true }));
        }
    }
}
