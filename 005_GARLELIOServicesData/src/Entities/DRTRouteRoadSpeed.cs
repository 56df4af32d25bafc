/*
 * Holds one road-speed row for a DRT route, keyed by network, route and speed id, with forward and
 * reverse car speeds for one road type.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
  public class DRTRouteRoadSpeed : IDataTableModel
  {
    public int PTNetworkId { get; set; }

    public int DRTRouteId { get; set; }

    public int DRTRouteSpeedId { get; set; }

    public int RoadTypeId { get; set; }

    public int RoadTypeCode { get; set; }

    public double CarSpeed { get; set; }

    public double ReverseCarSpeed { get; set; }

    public virtual DRTRoute DRTRoute { get; set; }

    public virtual RoadType RoadType { get; set; }
  }
}
