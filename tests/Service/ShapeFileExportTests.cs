/*
 * Exports single-point shapefiles through the registered IShapeFileExporter and merges two of them
 * with BaseMergeShapeFiles. It then reads the .dbf values back with ThinkGeo's
 * ShapeFileFeatureLayer. Export and merge both report the end through a Completed event, so each
 * call is followed by a wait on a ManualResetEventSlim with a 30-second limit. Every file goes
 * into a fresh temporary folder, which the finally block deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Common;
using Core.Contract;
using Core.Contract.Interfaces;
using Core.Service.Shapes;
using ThinkGeo.Core;
using Xunit;

namespace Tests.Service
{
    /// <summary>Shapefiles written by the shapefile exporter and merged by the shapefile merge, read back from their .dbf.</summary>
    public class ShapeFileExportTests
    {
        [Fact]
        public void Exported_decimals_read_back_and_survive_a_merge_of_two_shapefiles()
        {
            CoreStart.Core();
            // A new Guid in "N" form gives each run its own folder, so files left by an earlier
            // run can't be read back.
            var folder = Path.Combine(Path.GetTempPath(), "shape-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var first = Export(Path.Combine(folder, "north.shp"), ("North", 1000, 2000, "75.5"));
                var second = Export(Path.Combine(folder, "south.shp"), ("South", 1500, 1200, "12.25"));
                // The score was passed as the string "75.5" and must come back as the number 75.5.
                Assert.Equal(new[] { ("North", 75.5) }, Read(first));

                var merged = Path.Combine(folder, "merged.shp");
                var merge = new BaseMergeShapeFiles(new Core.Contract.IExporter.MergeShapeFilesArgs(new[] { first, second }, merged)).ClassFactory();
                Core.Contract.IExporter.MergeShapeFilesCompletedArgs completed = null;
                using (var done = new ManualResetEventSlim())
                {
                    merge.ProgressChanged += (s, e) => { };
                    // The handler stores the event args before it sets the event, so after the
                    // wait returns, completed holds the args of this merge.
                    merge.Completed += (s, e) => { completed = e; done.Set(); };
                    merge.Merge();
                    // Asserting on Wait makes a timeout fail here instead of failing later on a
                    // null completed.
                    Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                }
                Assert.Null(completed.Exception);
                // Read sorts by name, so the expected order does not depend on the order the merge
                // writes its records in.
                Assert.Equal(new[] { ("North", 75.5), ("South", 12.25) }, Read(merged));

                // A second short column name that differs only by case is numbered, not cut past its end.
                var clash = Export(Path.Combine(folder, "clash.shp"), ("Clash", 0, 0, "1"), "NAME");
                Assert.Equal(new[] { ("Clash", 1.0) }, Read(clash));
                var layer = new ShapeFileFeatureLayer(clash);
                layer.Open();
                Assert.Equal(new[] { "Name", "Score", "NAME1" }, layer.FeatureSource.GetColumns().Select(c => c.ColumnName).Take(3));
                layer.Close();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Writes one point with a string Name column (width 20) and a Double Score column (width
        /// 10), plus an optional third string column holding the name again. The same number is
        /// passed for both projection arguments of ExporterArgs. It returns the path once the
        /// exporter has signalled completion.
        /// </summary>
        private static string Export(string path, (string name, double x, double y, string score) point, string otherName = null)
        {
            var columns = new List<FeatureSourceColumn> { new FeatureSourceColumn("Name", "String", 20), new FeatureSourceColumn("Score", "Double", 10) };
            var values = new Dictionary<string, string> { { "Name", point.name }, { "Score", point.score } };
            if (otherName != null)
            {
                columns.Add(new FeatureSourceColumn(otherName, "String", 20));
                values.Add(otherName, point.name);
            }
            // Column values are given as strings keyed by column name, so the score text is
            // written as given and only parsed by Read.
            var features = new FeatureCollection(new[] { new Feature(new PointShape(point.x, point.y), values) }, columns);
            var exporter = AutofacDependencyInjector.ResolveService<IShapeFileExporter>();
            using (var done = new ManualResetEventSlim())
            {
                // The handler is attached before Export is called, so a Completed event raised
                // during the call itself is not missed.
                exporter.Completed += (s, e) => done.Set();
                exporter.Export(new Core.Contract.IExporter.ExporterArgs(features, path, 27700, 27700));
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            }
            return path;
        }

        /// <summary>
        /// Returns the Name and Score of every feature, sorted by name. Names are trimmed because
        /// .dbf character fields are space-padded to their width. Scores are parsed with the
        /// invariant culture, so "12.25" reads the same under any current culture.
        /// </summary>
        private static IEnumerable<(string, double)> Read(string path)
        {
            var layer = new ShapeFileFeatureLayer(path);
            layer.Open();
            try
            {
                // ToList runs the query inside the try, so every value is read before the finally
                // block closes the layer. A deferred query would only run after the close.
                return layer.FeatureSource.GetAllFeatures(ReturningColumnsType.AllColumns)
                    .Select(f => (f.ColumnValues["Name"].Trim(), double.Parse(f.ColumnValues["Score"], System.Globalization.CultureInfo.InvariantCulture)))
                    .OrderBy(r => r.Item1).ToList();
            }
            finally
            {
                layer.Close();
            }
        }
    }
}
