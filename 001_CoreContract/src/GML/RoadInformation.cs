/*
 * Road-network record pairing a junction name with a single WPF Point location.
 */
using System;
using System.Windows;

namespace Core.Contract.GML
{
    [Serializable()]
    public class RoadInformation : GMLBase
    {
        public string JunctionName { get; set; }
        public Point Point { get; set; }

        public RoadInformation()
        {
        }
    }
}
