// Replacement for the PointMap map library, written for this project from its callers.
namespace PointMap.Geometry
{
    /// <summary>A point in the projected map coordinates.</summary>
    public class BasemapPoint
    {
        public BasemapPoint()
        {
        }

        public BasemapPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
