using System.Collections.Generic;

namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// Origins to insert under one origin header; the points are reprojected from the external to
    /// the internal projection before they are written.
    /// </summary>
    public class InsertOriginsRangeArgs : BaseArgs
    {
        public InsertOriginsRangeArgs(List<OriginContract> points, int originHeaderId)
        {
            Points = points;
            OriginHeaderId = originHeaderId;
        }

        public InsertOriginsRangeArgs(List<OriginContract> points, int originHeaderId, int internalProjection, int externalProjection)
            : this(points, originHeaderId)
        {
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public List<OriginContract> Points { get; set; }

        public int OriginHeaderId { get; set; }
    }
}
