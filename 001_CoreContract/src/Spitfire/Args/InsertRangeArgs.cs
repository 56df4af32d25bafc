using System.Collections.Generic;

namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// Destinations to insert under one destination header; the points are reprojected from the
    /// external to the internal projection before they are written.
    /// </summary>
    public class InsertRangeArgs : BaseArgs
    {
        public InsertRangeArgs(List<DestinationContract> points, int destinationHeaderId)
        {
            Points = points;
            DestinationHeaderId = destinationHeaderId;
        }

        public InsertRangeArgs(List<DestinationContract> points, int destinationHeaderId, int internalProjection, int externalProjection)
            : this(points, destinationHeaderId)
        {
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public List<DestinationContract> Points { get; set; }

        public int DestinationHeaderId { get; set; }
    }
}
