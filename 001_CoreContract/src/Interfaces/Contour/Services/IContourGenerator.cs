/*
 * Declares generation of map data sources from point values, either as asynchronous contours
 * within a bounding box or as thematic range or value filters. The contour path can report
 * progress through an optional busy message. The thematic paths run synchronously and are generic
 * in the value type, so non-numeric values can be passed as well.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Contract.Controls.Notification;
using ThinkGeo.Core;

namespace Core.Contract.Interfaces.Contour.Services
{
    public interface IContourGenerator
    {
        Task<IDataSource> GeneratorContourVisual(IContourGeneratorArgs args, IDictionary<PointShape, double> pointValues, RectangleShape boundingBox, CancellationToken cancellationToken = default(CancellationToken), IBusyMessage busyMessage = null);

        IDataSource GeneratorThematicVisualRangeFilter<T>(IContourGeneratorArgs args, IDictionary<PointShape, T> pointValues, string valueColumnName, CancellationToken cancellationToken = default(CancellationToken));

        IDataSource GeneratorThematicVisualValueFilter<T>(IContourGeneratorArgs args, IDictionary<PointShape, T> pointValues, string valueColumnName, CancellationToken cancellationToken = default(CancellationToken));
    }
}
