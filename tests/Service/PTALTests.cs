using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Service.Spitfire.PTAL;
using PointMap.Geometry;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// PTALCalculation.StartCalculation cuts the origins into tiles as SqlGeometry, whose native library is Windows-only,
    /// so the index is checked from the items it builds for each route at its nearest stop, written as the run writes them.
    /// </summary>
    public class PTALTests
    {
        [Fact]
        public void The_accessibility_index_of_two_bus_routes_adds_the_best_in_full_and_the_other_by_half()
        {
            CoreStart.Core();
            PTALCalculatingAccessibilityIndexItem.Duration = 60;
            // The default settings give buses a time reliability of 2 minutes.
            var bus = new Core.Contract.PTALCalculationSettings().PTALVehicleTypes.Single(v => v.VehicleType == VehicleType.Bus);
            PTALCalculatingAccessibilityIndexItem.VehicleTimeReliability = new Dictionary<VehicleType, double> { [VehicleType.Bus] = bus.TimeReliability.Value };
            var origin = new BasemapPoint(0, 0) { Id = 1 };
            // Route 10 runs 6 an hour from S1, a 5 minute walk; route 20 runs 10 an hour from S2, a 10 minute walk.
            var route10 = new PTALCalculatingAccessibilityIndexItem { Origin = origin, Stop = new Stop { Code = "S1" }, RouteHeaderId = 10, VehicleType = VehicleType.Bus, StopFrequency = 6, Distance = 300, WalkTime = 5, Weight = 1 };
            var route20 = new PTALCalculatingAccessibilityIndexItem { Origin = origin, Stop = new Stop { Code = "S2" }, RouteHeaderId = 20, VehicleType = VehicleType.Bus, StopFrequency = 10, Distance = 600, WalkTime = 10 };

            // Route 10: wait 0.5 * 60 / 6 + 2 = 7, access 12, EDF 30 / 12 = 2.5. Route 20: wait 5, access 15, EDF 2, weight 0.5.
            Assert.Equal((7, 12, 2.5, 2.5), (route10.SWT, route10.TotalAccessTime, route10.EDF, route10.AccessibilityIndex));
            Assert.Equal((5, 15, 2, 1), (route20.SWT, route20.TotalAccessTime, route20.EDF, route20.AccessibilityIndex));

            var folder = Path.Combine(Path.GetTempPath(), $"ptal-{Guid.NewGuid():N}");
            try
            {
                var export = new ExportPTALMetaData(folder, "ptal");
                export.Write(new PTALExportItem { Origin = origin, TotalAccessibilityIndex = 3.5, AccessibilityIndexItems = new Dictionary<VehicleType, List<PTALCalculatingAccessibilityIndexItem>> { [VehicleType.Bus] = new List<PTALCalculatingAccessibilityIndexItem> { route10, route20 } } });
                export.Finish();

                // An index of 3.5 is PTAL 1b (2.5 to 5).
                Assert.Equal(new[]
                {
                    "OriginId, OriginX, OriginY, TotalAccessibilityIndex, PTAL, Services, Stop, Frequency, Route, Distance, WalkTime, Weight, SWT, Access, EDF, AccessibilityIndex",
                    "-1,0,0,3.50,1b,Bus,S1,6,10,300.00,5.00,1.0,7.00,12.00,2.50,2.50",
                    ",,,,,,S2,10,20,600.00,10.00,0.5,5.00,15.00,2.00,1.00",
                }, File.ReadAllLines(Path.Combine(folder, "ptal-01.csv")));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
