namespace Core.Service.Thinkgeo
{
    using PointMap.Geometry;
    using Basemap.IO.Contract.ITN;

    /// <summary>
    /// Snaps a point onto a road link and returns the connector as a virtual path link.
    /// </summary>
    public interface IVirtualLinkProvider
    {
        PathLink AddVirtualLinks(RoadLink road, BasemapPoint pointToSnap, string virtualRoadId);
    }
}
