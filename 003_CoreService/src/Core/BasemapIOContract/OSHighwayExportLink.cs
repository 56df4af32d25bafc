/*
 * Receives batches of road links, converts them to road network features and stores them under the
 * network's header, while widening a shared bounding box. Each Write maps a batch with the road
 * type mapper and grows BoundInBox over the batch's vertices. It then inserts the features through
 * RoadNetworkService. The busy message and cancellation token given at construction are passed to
 * every batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Basemap.IO.Contract.Model.GMLRoad;
using Core.Contract.Controls.Notification;
using Core.Contract.Helpers;
using Core.Contract.Spitfire;
using Core.Service.Spitfire;
using PointMap.Geometry;
using GMLRoad = Basemap.IO.Contract.GMLRoad;

namespace Core.BasemapIOContract
{
    public class OSHighwayExportLink : IExportLink
    {
        private readonly RoadNetworkContract _roadNetworkContract;
        private readonly RoadNetworkService _roadNetworkService;
        private readonly Dictionary<string, RoadTypeContract> _roadTypeMapper;
        /// <summary>
        /// Passed by ref to CastFeatures, which can advance it, so its value carries over from one
        /// Write call to the next.
        /// </summary>
        private int _roadFeatureId;
        public BoundInBox BoundInBox { get; set; } = new BoundInBox();
        private IBusyMessage _busyMessage;
        private CancellationToken _cancellationToken;

        public OSHighwayExportLink(RoadNetworkContract network, RoadNetworkService roadNetworkService, Dictionary<string, RoadTypeContract> roadTypeMapper, IBusyMessage busyMessage, CancellationToken cancellationToken)
        {
            _busyMessage = busyMessage;
            _roadNetworkContract = network;
            _roadNetworkService = roadNetworkService;
            _roadTypeMapper = roadTypeMapper;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Only ever widens BoundInBox, never shrinks it. A batch with no vertices makes Min throw,
        /// because LINQ Min fails on an empty sequence.
        /// </summary>
        private void CalculateBoundInBox(IReadOnlyList<GMLRoad.Link> links)
        {
            var allVertices = links.SelectMany(l => l.Vertices).ToList();
            var minXLink = allVertices.Min(v => v.XCoord);
            var minYLink = allVertices.Min(v => v.YCoord);
            var maxXLink = allVertices.Max(v => v.XCoord);
            var maxYLink = allVertices.Max(v => v.YCoord);

            if (BoundInBox.XMax < maxXLink) BoundInBox.XMax = maxXLink;
            if (BoundInBox.YMax < maxYLink) BoundInBox.YMax = maxYLink;
            if (BoundInBox.XMin > minXLink) BoundInBox.XMin = minXLink;
            if (BoundInBox.YMin > minYLink) BoundInBox.YMin = minYLink;
        }

        public void Write(IReadOnlyList<GMLRoad.Link> links)
        {
            var features = SpatialFileReaderHelper.CastFeatures(links, _roadTypeMapper, ref _roadFeatureId,
                    _busyMessage, _cancellationToken);
            CalculateBoundInBox(links);
            _roadNetworkService.InsertRoadNetworkFeaturesContract(_roadNetworkContract.HeaderId, features ,_busyMessage, _cancellationToken);
        }
    }
}
