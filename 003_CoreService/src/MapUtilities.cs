/*
 * Combines a rectangle given as well-known text with another shape and returns the smallest
 * rectangle enclosing both.
 */
namespace Core.Service
{
    using System.Collections.Generic;
    using ThinkGeo.Core;

    public static class MapUtilities
    {
        public static RectangleShape GetBoundingBoxOfItems(string wellKnownText, BaseShape pointShape)
        {
            var dataShape = new RectangleShape(wellKnownText);
            return MapUtil.GetBoundingBoxOfItems(new List<BaseShape> { pointShape, dataShape.ToPolygon() });
        }
    }
}
