/*
 * Road-network node with a location point, a list of box points and a topographic-area reference.
 * Unlike the other lists, BoxPoints starts null.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Core.Contract.GML
{
    [Serializable()]
    public class RoadNode : GMLBase
    {
        public Point Point { get; set; }
        public List<Point> BoxPoints { get; set; }
        public string ReferenceToTopographicArea { get; set; }

        public RoadNode()
        {
        }
    }
}
