/*
 * Holds a bounding box whose sides start at the opposite double extremes, so the first real
 * coordinates compared replace them.
 */
using System;

namespace Core.BasemapIOContract
{
    public class BoundInBox
    {
        public double XMax { get; set; } = Double.MinValue;
        public double XMin { get; set; } = Double.MaxValue;
        public double YMax { get; set; } = Double.MinValue;
        public double YMin { get; set; } = Double.MaxValue;
    }
}
