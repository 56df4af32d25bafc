// Replacement for the ThinkGeo GIS library, written for this project from its callers: map helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ThinkGeo.Core
{
    /// <summary>Map helpers.</summary>
    public static class MapUtil
    {
        /// <summary>The smallest rectangle enclosing all the shapes.</summary>
        public static RectangleShape GetBoundingBoxOfItems(IEnumerable<BaseShape> shapes)
        {
            var boxes = shapes.Where(s => s != null).Select(s => s.GetBoundingBox()).ToList();
            if (boxes.Count == 0)
            {
                throw new ArgumentException("There are no shapes to enclose.", nameof(shapes));
            }

            var result = boxes[0];
            foreach (var box in boxes.Skip(1))
            {
                result.ExpandToInclude(box);
            }

            return result;
        }
    }
}
