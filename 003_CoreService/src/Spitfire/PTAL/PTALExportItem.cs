/*
 * Carries one origin's per-vehicle accessibility items and total. It derives the PTAL band from
 * the total through the current settings.
 */
using Core.Common;
using Core.Contract.Data;
using Core.Service.Spitfire.PTAL;
using System.Collections.Generic;
using Basemap.IO.Contract.CIF.Lite;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'ThinkGeo.Core.RectangleShape.GetWellKnownText()' is unsupported on: 'ios', 'maccatalyst', 'tvos'

namespace Core.Service.Spitfire.PTAL
{
    public class PTALExportItem
    {
        private double _totalAccessibilityIndex;
        public Dictionary<VehicleType, List<PTALCalculatingAccessibilityIndexItem>> AccessibilityIndexItems { get; set; }
        private ISettingsService _setting;
        public PTALExportItem()
        {
            // Resolved from the container in every constructor, so it is ready before an object
            // initializer sets the total.
            _setting = AutofacDependencyInjector.ResolveService<ISettingsService>();
        }
        public PointMap.Geometry.BasemapPoint Origin { get; set; }
        public string PTAL { get; private set; }
        public double TotalAccessibilityIndex
        {
            get => _totalAccessibilityIndex;
            // Each assignment recomputes PTAL from the settings current at that moment. PTAL stays
            // null until the total is first set.
            set
            {
                _totalAccessibilityIndex = value;
                PTAL = _setting.CurrentSettings.PTALCalculationSettings.GetPTALScore(value);
            }
        }
    }
}
