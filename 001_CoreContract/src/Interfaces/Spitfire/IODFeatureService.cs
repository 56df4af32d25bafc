/*
 * Declares building a point header from an area shapefile, either from the area points or from
 * their centre points. The method is generic over a point type that must derive from BasemapPoint.
 * The new() constraint lets implementations create instances of that point type directly.
 */
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using PointMap.Geometry;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IODFeatureService<TP> where TP : BasemapPoint, new()
    {
        ODHeader<TP> AddPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        ODHeader<TP> AddCenterPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
