/*
 * Runs the contour generator over five scattered travel times with levels at 10, 20 and 30
 * minutes. It checks the in-memory source that comes back: one range sector and one area row per
 * level, in ascending order. A second test calls the features generator directly with a grid size
 * of 0 and expects the invalid-grid-size message.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Common;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Contour;
using Core.Contract.Interfaces.Contour.Services;
using Core.Contract.Sector;
using Core.Contract.Setting;
using Core.Contract.Sources;
using Core.Contract.Spitfire.Args;
using ThinkGeo.Core;
using Xunit;

namespace Tests.Service
{
    /// <summary>Contours from measured points through the contour generator and its features generator.</summary>
    public class ContourTests
    {
        [Fact]
        public async Task Scattered_values_contour_into_areas_snapped_to_their_level_with_one_band_a_level_in_order()
        {
            CoreStart.Core();
            var args = new ContourGeneratorArgs
            {
                GridSize = 100, IgnoreValue = -1, Projection = 27700, DisplayName = "Travel time",
                ContourLevels = new IContourLevel[] { new ContourLevel { UpperValue = 10, Name = "Near", Color = "#FF00FF00" }, new ContourLevel { UpperValue = 20, Name = "Mid", Color = "#FFFFFF00" }, new ContourLevel { UpperValue = 30, Name = "Far", Color = "#FFFF0000" } }
            };
            // Minutes rise from the south-west corner to the north-east one.
            var values = new Dictionary<PointShape, double>
            {
                [new PointShape(0, 0)] = 2, [new PointShape(1000, 0)] = 15, [new PointShape(0, 1000)] = 15, [new PointShape(500, 500)] = 14, [new PointShape(1000, 1000)] = 28,
            };

            // The rectangle is given as upper-left then lower-right corner, so it is the square
            // from 0 to 1000 on both axes that the points span.
            var source = (InMemoryVectorSource)await AutofacDependencyInjector.ResolveService<IContourGenerator>().GeneratorContourVisual(args, values, new RectangleShape(0, 1000, 1000, 0));

            // Each sector's lower bound is the previous level's upper value, and the first starts
            // at 0.
            Assert.Equal(new[] { (0d, 10d, "Near"), (10d, 20d, "Mid"), (20d, 30d, "Far") }, source.Sectors.Cast<RangeFilter>().Select(s => (s.LowerValue, s.UpperValue, s.DisplayName)));
            // One area a band, lowest first: the south-west corner lies in the first, the north-east one in the last.
            var areas = source.Data.Rows.Cast<DataRow>().Select(r => (value: (double)r["ContourAreaValue"], shape: (BaseShape)r[2])).ToList();
            // Column 2 of each row holds the area's shape, and ContourAreaValue holds its level's
            // upper value.
            Assert.Equal(new[] { 10d, 20d, 30d }, areas.Select(a => a.value));
            // Point (50,50) sits by the corner valued 2, under 10, so it falls in the Near area;
            // (950,950) sits by the 28 corner, in the 20 to 30 band.
            Assert.Equal(10, areas.Single(a => a.shape.Contains(new PointShape(50, 50))).value);
            Assert.Equal(30, areas.Single(a => a.shape.Contains(new PointShape(950, 950))).value);
        }

        [Fact]
        public async Task A_grid_size_of_zero_is_reported_as_an_invalid_grid_size()
        {
            CoreStart.Core();
            var generator = AutofacDependencyInjector.ResolveService<IContourFeaturesGenerator>();
            var points = new Dictionary<PointShape, double> { { new PointShape(0, 0), 5 }, { new PointShape(100, 0), 15 }, { new PointShape(0, 100), 25 } };

            var error = await Assert.ThrowsAsync<CoreGenericException>(() =>
                generator.GetContourFeatures(0, -1, new[] { 10d, 20d }, points, new RectangleShape(0, 100, 100, 0), "Minutes", CancellationToken.None));

            // The exact text is compared, so any change to the message's wording fails this test.
            Assert.Equal("Grid size is invalid, please adjust the grid size and try again.", error.Message);
        }
    }
}
