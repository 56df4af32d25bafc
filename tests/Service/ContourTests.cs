using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Common;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Contour.Services;
using ThinkGeo.Core;
using Xunit;

namespace Tests.Service
{
    /// <summary>Contour features from measured points through the contour features generator.</summary>
    public class ContourTests
    {
        [Fact]
        public async Task A_grid_size_of_zero_is_reported_as_an_invalid_grid_size()
        {
            CoreStart.Core();
            var generator = AutofacDependencyInjector.ResolveService<IContourFeaturesGenerator>();
            var points = new Dictionary<PointShape, double> { { new PointShape(0, 0), 5 }, { new PointShape(100, 0), 15 }, { new PointShape(0, 100), 25 } };

            var error = await Assert.ThrowsAsync<CoreGenericException>(() =>
                generator.GetContourFeatures(0, -1, new[] { 10d, 20d }, points, new RectangleShape(0, 100, 100, 0), "Minutes", CancellationToken.None));

            Assert.Equal("Grid size is invalid, please adjust the grid size and try again.", error.Message);
        }
    }
}
