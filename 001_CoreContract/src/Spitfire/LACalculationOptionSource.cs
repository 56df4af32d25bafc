/*
 * Holds the options for a local-accessibility calculation. The constructor first sets fixed
 * defaults and then overwrites most of them from the application's current saved settings, so a
 * new instance starts from those saved values. RoadOption and Stops raise a change notification
 * only when the assigned value differs from the current one. Stops is marked XmlIgnore, so it is
 * never written to or read from XML.
 */
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enumerations;
using Spitfire.Contract;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// Local accessibility calculation options.
    /// </summary>
    /// <seealso cref="Core.Contract.Spitfire.OriginBaseCalculationOptionSource" />
    [System.Serializable]
    public class LACalculationOptionSource : OriginBaseCalculationOptionSource
    {
        private LocalAccessibilityRoadOption _roadOption;
        private IEnumerable<Stop> _stops;

        /// <summary>
        /// Initializes a new instance of the <see cref="LACalculationOptionSource"/> class.
        /// </summary>
        public LACalculationOptionSource() : base(CalculationMode.LocalAccessibility)
        {
            // LoadSettings never sets AccessibilityType, HasTimeCatchment or HasDistanceCatchment,
            // so the values set here are the ones an instance keeps. The other defaults below are
            // replaced by saved settings.
            AccessibilityType = AccessibilityType.PublicTransit;
            StopFrequencyPerHour = 1;
            RoadOption = LocalAccessibilityRoadOption.UseRoadsNetwork;
            Stops = new List<Stop>();
            HasTimeCatchment = true;
            TimeCatchment = 15;

            HasDistanceCatchment = true;
            DistanceCatchment = 800; // 800 meters

            // This call must stay after the defaults. If it ran earlier, the defaults would
            // overwrite the saved values it loads.
            LoadSettings();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the road option.
        /// </summary> 
        public LocalAccessibilityRoadOption RoadOption
        {
            get { return _roadOption; }
            set
            {
                if (_roadOption == value) return;
                _roadOption = value;
                OnPropertyChanged(ci.RoadOption);
            }
        }

        /// <summary>
        /// Gets or sets the stops.
        /// </summary> 
        [XmlIgnore]
        public IEnumerable<Stop> Stops
        {
            get { return _stops; }
            set
            {
                // Static object.Equals compares these lists by reference. Assigning a different
                // list with the same stops still notifies, while adding to the current list
                // notifies nothing.
                if (Equals(Stops, value)) return;
                _stops = value;
                OnPropertyChanged(ci.Stops);
            }
        }

        #endregion Properties

        private void LoadSettings()
        {
            // Settings are read once, at construction. Later changes to the current settings do
            // not reach an existing instance. Each .Value read below assumes that setting holds a
            // value.
            var lsc = ApplicationLifeTimeService.CurrentSettings.LACalculationSettings;
            WorkingPeriodWeekDay = lsc.WorkingPeriodWeekDay;
            WorkingPeriodDepartureTime = lsc.WorkingPeriodDepartureTime.Value;
            WorkingPeriodArrivalTime = lsc.WorkingPeriodArrivalTime.Value;
            WalkSpeedWhenNotOnNetwork = lsc.WalkSpeedWhenNotOnNetwork.Value;
            WalkVarianceWhenNotOnNetwork = lsc.WalkVarianceWhenNotOnNetwork.Value;

            RoadOption = lsc.RoadOption;
            StopFrequencyPerHour = lsc.StopFrequencyPerHour.Value;
            FrequencyType = lsc.FrequencyType;
            TimeCatchment = (int)lsc.TimeCatchment.Value;
            DistanceCatchment = (int)lsc.DistanceCatchment.Value;
            MaxExternalConnectionDistance = (uint)lsc.MaxExternalConnectionDistance.Value;
            ReturnAccessibleResultOnly = lsc.ReturnAccessibleResultOnly;
        }
    }
}
