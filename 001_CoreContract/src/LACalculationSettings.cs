/*
 * Holds the inputs for a local stop accessibility calculation as bindable, validated properties,
 * using the same compare, store and notify setter pattern as the journey settings. The constructor
 * seeds the walk-road option, a frequency of 10 per hour counted by combined stops, a time
 * catchment of 15 and a distance catchment of 800. It also sets the same Monday 07:00 to 09:00
 * window and walking defaults. None of its numbers carry a Min bound, so Required's null check is
 * the only per-property rule.
 */
using System;
using Core.Common.Enumerations;
using Core.Common.Mvvm;
using Core.Contract.Interfaces.StopFrequency;
using DataAnnotationsExtensions;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Core.Contract
{
    /// <summary>
    /// The same departure-before-arrival comparison as the journey settings, given as property-name
    /// strings. The defaults compare 07:00 with 09:00 on the same date and hold.
    /// </summary>
    [Serializable]
    [CompareTo(CompareToOperation.LessThan, "WorkingPeriodDepartureTime", "WorkingPeriodArrivalTime")]
    public class LACalculationSettings : DataErrorInfoBase
    {
        /// <summary>
        /// Each assignment goes through its setter, so values that differ from the field defaults
        /// raise notifications during construction. ReturnAccessibleResultOnly is not assigned, so
        /// it starts false.
        /// </summary>
        public LACalculationSettings()
        {
            RoadOption = LocalAccessibilityRoadOption.WalkRoad;
            StopFrequencyPerHour = 10;
            FrequencyType = StopFrequencyTypeEnum.ByCombinedStops;
            TimeCatchment = 15;
            DistanceCatchment = 800;
            WorkingPeriodWeekDay = DayOfWeek.Monday;
            WorkingPeriodDepartureTime = new DateTime(2000, 1, 1, 7, 0, 0);
            WorkingPeriodArrivalTime = new DateTime(2000, 1, 1, 9, 0, 0);
            WalkSpeedWhenNotOnNetwork = 4.8;
            WalkVarianceWhenNotOnNetwork = 1.2;
            MaxExternalConnectionDistance = 800;
        }

        [Required]
        public uint? DistanceCatchment
        {
            get { return distanceCatchment; }
            set
            {
                if (DistanceCatchment.Equals(value)) return;
                distanceCatchment = value;
                RaisePropertyChanged("DistanceCatchment");
            }
        }

        /// <summary>
        /// Required on a non-nullable enum never fails, since the property always holds a value.
        /// This enum is seeded to ByCombinedStops.
        /// </summary>
        [Required]
        public StopFrequencyTypeEnum FrequencyType
        {
            get { return frequencyType; }
            set
            {
                if (frequencyType == value) return;
                frequencyType = value;
                RaisePropertyChanged("FrequencyType");
            }
        }

        /// <summary>
        /// Like FrequencyType, a non-nullable enum, so Required cannot fail here. The constructor
        /// sets it to WalkRoad.
        /// </summary>
        [Required]
        public LocalAccessibilityRoadOption RoadOption
        {
            get { return roadOption; }
            set
            {
                if (roadOption == value) return;
                roadOption = value;
                RaisePropertyChanged("RoadOption");
            }
        }

        [Required]
        public uint? StopFrequencyPerHour
        {
            get { return stopFrequencyPerHour; }
            set
            {
                if (StopFrequencyPerHour.Equals(value)) return;
                stopFrequencyPerHour = value;
                RaisePropertyChanged("StopFrequencyPerHour");
            }
        }

        /// <summary>
        /// Declared uint? here but int? in ODCalculationSettings, so copying the value between the
        /// two needs a conversion.
        /// </summary>
        [Required]
        public uint? TimeCatchment
        {
            get { return timeCatchment; }
            set
            {
                if (TimeCatchment.Equals(value)) return;
                timeCatchment = value;
                RaisePropertyChanged("TimeCatchment");
            }
        }

        /// <summary>
        /// The walking defaults of 4.8 and 1.2 match the journey settings. Only null fails
        /// validation.
        /// </summary>
        [Required]
        public double? WalkSpeedWhenNotOnNetwork
        {
            get { return walkSpeedWhenNotOnNetwork; }
            set
            {
                if (WalkSpeedWhenNotOnNetwork.Equals(value)) return;
                walkSpeedWhenNotOnNetwork = value;
                RaisePropertyChanged("WalkSpeedWhenNotOnNetwork");
            }
        }

        [Required]
        public double? WalkVarianceWhenNotOnNetwork
        {
            get { return walkVarianceWhenNotOnNetwork; }
            set
            {
                if (WalkVarianceWhenNotOnNetwork.Equals(value)) return;
                walkVarianceWhenNotOnNetwork = value;
                RaisePropertyChanged("WalkVarianceWhenNotOnNetwork");
            }
        }

        [Required]
        public DateTime? WorkingPeriodArrivalTime
        {
            get { return workingPeriodArrivalTime; }
            set
            {
                if (WorkingPeriodArrivalTime.Equals(value)) return;
                workingPeriodArrivalTime = value;
                RaisePropertyChanged("WorkingPeriodArrivalTime");
            }
        }

        [Required]
        public DateTime? WorkingPeriodDepartureTime
        {
            get { return workingPeriodDepartureTime; }
            set
            {
                if (WorkingPeriodDepartureTime.Equals(value)) return;
                workingPeriodDepartureTime = value;
                RaisePropertyChanged("WorkingPeriodDepartureTime");
            }
        }

        [Required]
        public DayOfWeek WorkingPeriodWeekDay
        {
            get { return workingPeriodWeekDay; }
            set
            {
                if (workingPeriodWeekDay == value) return;
                workingPeriodWeekDay = value;
                RaisePropertyChanged("WorkingPeriodWeekDay");
            }
        }
        /// <summary>
        /// Carries no attribute and starts false.
        /// </summary>
        public bool ReturnAccessibleResultOnly
        {
            get { return returnAccessibleResultOnly; }
            set
            {
                if (returnAccessibleResultOnly == value) return;
                returnAccessibleResultOnly = value;
                RaisePropertyChanged("ReturnAccessibleResultOnly");
            }
        }
        /// <summary>
        /// Declared int? with no Required attribute, unlike the uint? in ODCalculationSettings.
        /// Null and negative values both pass validation, and copying between the two classes needs
        /// a conversion.
        /// </summary>
        public int? MaxExternalConnectionDistance
        {
            get { return maxExternalConnectionDistance; }
            set
            {
                if (MaxExternalConnectionDistance.Equals(value)) return;
                maxExternalConnectionDistance = value;
                RaisePropertyChanged("MaxExternalConnectionDistance");
            }
        }
        /// <summary>
        /// Backing fields reached only through the properties. Nullable ones start null until the
        /// constructor assigns them.
        /// </summary>
        private uint? distanceCatchment;
        private StopFrequencyTypeEnum frequencyType;
        private LocalAccessibilityRoadOption roadOption;
        private uint? stopFrequencyPerHour;
        private uint? timeCatchment;
        private double? walkSpeedWhenNotOnNetwork;
        private double? walkVarianceWhenNotOnNetwork;
        private DateTime? workingPeriodArrivalTime;
        private DateTime? workingPeriodDepartureTime;
        private DayOfWeek workingPeriodWeekDay;
        private bool returnAccessibleResultOnly;
        private int? maxExternalConnectionDistance;
    }
}
