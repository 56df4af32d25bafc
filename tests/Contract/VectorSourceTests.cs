using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Core.Contract.Params;
using Core.Contract.Sources;
using ThinkGeo.Core;
using Xunit;

namespace Tests.Contract
{
    /// <summary>
    /// Point layers opened as the program's vector sources (shapefile and in-memory table): their styles, the
    /// reprojection of their points and their range groups (sector filters).
    /// </summary>
    public class VectorSourceTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "vector-source-" + Guid.NewGuid().ToString("N"));

        public VectorSourceTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>Three points in British National Grid (EPSG 27700) with a numeric Trips column.</summary>
        private string CreateStops()
        {
            var path = Path.Combine(_folder, "stops.shp");
            ShapeFileFeatureLayer.CreateShapeFile(ShapeFileType.Point, path, new[] { new DbfColumn("Trips", DbfColumnType.Numeric, 10, 0) });
            var layer = new ShapeFileFeatureLayer(path, FileAccess.ReadWrite);
            layer.Open();
            layer.EditTools.BeginTransaction();
            // Big Ben, and two points 1 km east and north of it.
            foreach (var (x, y, trips) in new[] { (530268.0, 179640.0, "10"), (531268.0, 179640.0, "20"), (530268.0, 180640.0, "40") })
                layer.EditTools.Add(new Feature(new PointShape(x, y), new Dictionary<string, string> { ["Trips"] = trips }));
            layer.EditTools.CommitTransaction();
            layer.Close();
            return path;
        }

        [Fact]
        public void A_point_shapefile_opens_with_a_point_style_and_its_points_in_the_other_projection()
        {
            CoreStart.Core();
            // The source's range and value groups query the DBF through OLEDB (Jet/ACE), a Windows host.
            var source = new ShapeVectorSource(CreateStops(), FileAccess.Read, new ProjectionArgs(27700, 4326) { IgnoreBackGround = true });

            Assert.Equal(Core.Common.Enumerations.VectorType.Point, source.VectorType);
            Assert.IsType<Core.Contract.Styles.PointStyle>(source.Style);

            source.FeatureLayer.Open();
            var bigBen = source.FeatureLayer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns).Single(f => f.ColumnValues["Trips"].Trim() == "10");
            source.FeatureLayer.Close();
            var point = (PointShape)bigBen.GetShape();
            Assert.Equal(-0.1246, point.X, 3);
            Assert.Equal(51.5007, point.Y, 3);
        }

        [Fact]
        public void A_table_of_points_in_memory_gets_range_groups_that_end_at_its_maximum()
        {
            CoreStart.Core();
            var table = new DataTable();
            table.Columns.Add("Shape", typeof(PointShape));
            table.Columns.Add("Trips", typeof(double));
            foreach (var (x, trips) in new[] { (530268.0, 10.0), (531268.0, 20.0), (532268.0, 40.0) })
                table.Rows.Add(new PointShape(x, 179640), trips);
            var source = new InMemoryVectorSource(table, "Shape", new ProjectionArgs(27700, 27700));

            var groups = source.CreateRangeGroups(source.Columns.Single(c => c.Name == "Trips"), 3);

            Assert.IsType<Core.Contract.Styles.PointStyle>(source.Style);
            Assert.Equal(new[] { (10.0, 20.0), (20.0, 30.0), (30.0, 40.0) }, groups.Select(g => (g.LowerValue, g.UpperValue)));
            Assert.Equal(new[] { false, false, true }, groups.Select(g => g.IsUpperValueLessThanOrEqualTo));

            // A step rounded down (1/3 to 0.33333) still ends the last group at the maximum.
            table.Rows.Clear();
            table.Rows.Add(new PointShape(530268, 179640), 0.0);
            table.Rows.Add(new PointShape(531268, 179640), 1.0);
            var rounded = source.CreateRangeGroups(source.Columns.Single(c => c.Name == "Trips"), 3);
            Assert.Equal(1.0, rounded.Last().UpperValue);
        }
    }
}
