/*
 * Derives a stop's accessibility figures. SWT is 0.5 × Duration / StopFrequency plus the vehicle
 * type's reliability time. Total access time is SWT plus walk time, EDF is 30 divided by that
 * total, and the index is EDF × Weight. For example, Duration 60, frequency 6 and reliability 2
 * give SWT 7. Adding a walk time of 8 gives 15, so EDF is 2 and the index is 1.
 */
using System.Collections.Generic;
using Basemap.IO.Contract.CIF.Lite;
using PointMap.Geometry;
using AutoMapper;

namespace Core.Service.Spitfire.PTAL
{
    public class PTALCalculatingAccessibilityIndexItem
    {
        public static double Duration { get; set; }

        public static Dictionary<VehicleType, double> VehicleTimeReliability { get; set; }

        public double AccessibilityIndex => EDF * Weight;

        public double Distance { get; set; }

        public double EDF => 30 / TotalAccessTime;

        public BasemapPoint Origin { get; set; }

        public int ServiceId { get; set; }

        public int RouteHeaderId { get; set; }

        public Stop Stop { get; set; }

        public int StopFrequency { get; set; }

        /// <summary>
        /// Duration and the reliability map are static and shared by every instance, so they must
        /// be set first. A vehicle type missing from the map throws, and a frequency of zero makes
        /// the result infinite.
        /// </summary>
        public double SWT => 0.5 * Duration / StopFrequency + VehicleTimeReliability[VehicleType];

        public double TotalAccessTime => SWT + WalkTime;

        public VehicleType VehicleType { get; set; }

        public double WalkTime { get; set; }

        public double Weight { get; set; } = 0.5;
    }
}
