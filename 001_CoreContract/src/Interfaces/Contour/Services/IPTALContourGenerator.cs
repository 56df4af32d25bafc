/*
 * Declares contour and thematic generation for PTAL results. Contours are built asynchronously
 * from a point-to-value dictionary within a bounding box. Thematic output is built synchronously
 * from report items instead of a dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Contract.Spitfire;
using ThinkGeo.Core;

namespace Core.Contract.Interfaces.Contour.Services
{
    public interface IPTALContourGenerator
    {
        Task<IDataSource> GeneratorContourVisual(IContourGeneratorArgs args, Dictionary<PointShape, double> pointValues, RectangleShape boundingBox, CancellationToken cancellationToken = default(CancellationToken));

        IDataSource GeneratorThematicVisual(IContourGeneratorArgs args, IEnumerable<BaseVisualReportItem> pointValues, CancellationToken cancellationToken = default(CancellationToken));
    }
}
