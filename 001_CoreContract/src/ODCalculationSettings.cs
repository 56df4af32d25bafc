/*
 * Holds the tunable inputs for an origin-destination journey calculation as bindable properties.
 * Each setter compares the incoming value with the current one. It stores the value only when it
 * differs, then raises a change notification through the inherited RaisePropertyChanged, so bound
 * controls refresh only on real edits. Validation is declared with attributes: Required rejects a
 * nullable property left null, Min sets lower bounds, and a class-level rule compares the
 * departure and arrival times. The constructor seeds every numeric value. The Apply, Has and Is
 * flags next to several limits are left at false.
 */
using System;
using Core.Common.Mvvm;
using DataAnnotationsExtensions;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Core.Contract
{
    /// <summary>
    /// The class-level comparison names the two time properties as strings, so these arguments must
    /// be kept in step if either property is renamed. With the defaults both times fall on 1
    /// January 2000, so the check compares 07:00 with 09:00 and holds.
    /// </summary>
    [Serializable]
    [CompareTo(CompareToOperation.LessThan, "WorkingPeriodDepartureTime", "WorkingPeriodArrivalTime")]
    public class ODCalculationSettings : DataErrorInfoBase
    {
        /// <summary>
        /// Assignments go through the setters, so each one that changes a value raises its
        /// notification during construction. The nullable fields start null, so even zero values
        /// such as MaxNumberOfInterchanges = 0 and ExtentBuffer = 0 count as changes and are
        /// stored. ApplyMaxNumberOfInterchanges = false matches the field default, so it returns
        /// early without notifying.
        /// </summary>
        public ODCalculationSettings()
        {
            InterchangePenalty = 5;
            StopHoppingPenalty = 999;
            MaxInternalConnectionDistance = 500;
            MaxExternalConnectionDistance = 800;
            StopFrequencyPerHour = 1;
            MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad = 2000;
            MaxNumberOfFirstStops = 100;
            ApplyMaxNumberOfInterchanges = false;
            MaxNumberOfInterchanges = 0;
            WorkingPeriodWeekDay = DayOfWeek.Monday;
            // Both default times share the same date and differ only in time of day, so a later
            // edit that moves the date part also changes how the two compare.
            WorkingPeriodDepartureTime = new DateTime(2000, 1, 1, 7, 0, 0);
            WorkingPeriodArrivalTime = new DateTime(2000, 1, 1, 9, 0, 0);
            WalkSpeedWhenNotOnNetwork = 4.8;
            WalkVarianceWhenNotOnNetwork = 1.2;
            MaxODCrowFliesDistance = 100;
            MaxNumberOfODPairsOnPathReport = 50;
            // Leaves two processors free when there are more than two. For example, 8 processors
            // gives 6, 3 gives 1 and 2 gives 1. The result is therefore never below 1 and always
            // meets the Min(1) rule on MaxConcurrentProcess.
            MaxConcurrentProcess = Environment.ProcessorCount <= 2 ? 1 : Environment.ProcessorCount - 2;
            TimeCatchment = 60;
            ReturnAccessibleResultOnly = false;
            MaxNumberOfDestinationPerOrigin = 0;
            ExtentBuffer = 0;
            StopClusteringAccuracy = 150;
        }

        /// <summary>
        /// Not assigned in the constructor, so it starts false while ExtentBuffer is set to 0.
        /// </summary>
        public bool ApplyExtentBuffer
        {
            get { return applyExtentBuffer; }
            set
            {
                // The early return stops a rebinding of the same value from raising a
                // notification, so listeners refresh only on a real change.
                if (applyExtentBuffer == value) return;
                applyExtentBuffer = value;
                RaisePropertyChanged("ApplyExtentBuffer");
            }
        }

        public bool ApplyMaxNumberOfFirstStops
        {
            get { return applyMaxNumberOfFirstStops; }
            set
            {
                if (applyMaxNumberOfFirstStops == value) return;
                applyMaxNumberOfFirstStops = value;
                RaisePropertyChanged("ApplyMaxNumberOfFirstStops");
            }
        }

        public bool ApplyMaxNumberOfInterchanges
        {
            get { return applyMaxNumberOfInterchanges; }
            set
            {
                if (applyMaxNumberOfInterchanges == value) return;
                applyMaxNumberOfInterchanges = value;
                RaisePropertyChanged("ApplyMaxNumberOfInterchanges");
            }
        }

        /// <summary>
        /// Required on an int? fails only when the value is null, so 0 passes.
        /// </summary>
        [Required]
        public int? ExtentBuffer
        {
            get { return extentBuffer; }
            set
            {
                // Compares through Nullable Equals. Null against null counts as equal and a value
                // against null as different, so clearing the field and setting it to 0 are both
                // changes.
                if (ExtentBuffer.Equals(value)) return;
                extentBuffer = value;
                RaisePropertyChanged("ExtentBuffer");
            }
        }

        public bool HasStopClustering
        {
            get { return hasStopClustering; }
            set
            {
                if (hasStopClustering == value) return;
                hasStopClustering = value;
                RaisePropertyChanged("HasStopClustering");
            }
        }

        public bool HasTimeCatchment
        {
            get { return hasTimeCatchment; }
            set
            {
                if (hasTimeCatchment == value) return;
                hasTimeCatchment = value;
                RaisePropertyChanged("HasTimeCatchment");
            }
        }

        /// <summary>
        /// Min(1) passes values from 1 upward and fails 0. The default of 5 passes.
        /// </summary>
        [Required]
        [Min(1, ErrorMessage = "Must be greater than 1.")]
        public uint? InterchangePenalty
        {
            get { return interchangePenalty; }
            set
            {
                if (InterchangePenalty.Equals(value)) return;
                interchangePenalty = value;
                RaisePropertyChanged("InterchangePenalty");
            }
        }

        /// <summary>
        /// Not set in the constructor, so it starts false, with MaxNumberOfDestinationPerOrigin
        /// seeded to 0 beside it.
        /// </summary>
        public bool IsNumberOfDestinationPerOriginLimited
        {
            get { return isNumberOfDestinationPerOriginLimited; }
            set
            {
                if (isNumberOfDestinationPerOriginLimited == value) return;
                isNumberOfDestinationPerOriginLimited = value;
                RaisePropertyChanged("IsNumberOfDestinationPerOriginLimited");
            }
        }

        /// <summary>
        /// Min(1) fails on 0 or a negative. Only a value assigned after construction can trip it,
        /// since the constructor's formula never goes below 1.
        /// </summary>
        [Required]
        [Min(1, ErrorMessage = "Must be greater than 1.")]
        public int? MaxConcurrentProcess
        {
            get { return maxConcurrentProcess; }
            set
            {
                if (MaxConcurrentProcess.Equals(value)) return;
                maxConcurrentProcess = value;
                RaisePropertyChanged("MaxConcurrentProcess");
            }
        }

        [Required]
        public int? MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad
        {
            get { return maxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad; }
            set
            {
                if (MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad.Equals(value)) return;
                maxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad = value;
                RaisePropertyChanged("MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad");
            }
        }

        /// <summary>
        /// The uint? type already rules out negative distances, so Required's null check is the
        /// only attribute rule here. The default is 800, against 500 for the internal distance.
        /// </summary>
        [Required]
        public uint? MaxExternalConnectionDistance
        {
            get { return maxExternalConnectionDistance; }
            set
            {
                if (MaxExternalConnectionDistance.Equals(value)) return;
                maxExternalConnectionDistance = value;
                RaisePropertyChanged("MaxExternalConnectionDistance");
            }
        }

        [Required]
        public uint? MaxInternalConnectionDistance
        {
            get { return maxInternalConnectionDistance; }
            set
            {
                if (MaxInternalConnectionDistance.Equals(value)) return;
                maxInternalConnectionDistance = value;
                RaisePropertyChanged("MaxInternalConnectionDistance");
            }
        }

        [Required]
        public int? MaxNumberOfDestinationPerOrigin
        {
            get { return maxNumberOfDestinationPerOrigin; }
            set
            {
                if (MaxNumberOfDestinationPerOrigin.Equals(value)) return;
                maxNumberOfDestinationPerOrigin = value;
                RaisePropertyChanged("MaxNumberOfDestinationPerOrigin");
            }
        }

        /// <summary>
        /// Seeded to 100, while its ApplyMaxNumberOfFirstStops flag is left false.
        /// </summary>
        [Required]
        public int? MaxNumberOfFirstStops
        {
            get { return maxNumberOfFirstStops; }
            set
            {
                if (MaxNumberOfFirstStops.Equals(value)) return;
                maxNumberOfFirstStops = value;
                RaisePropertyChanged("MaxNumberOfFirstStops");
            }
        }

        [Required]
        public int? MaxNumberOfInterchanges
        {
            get { return maxNumberOfInterchanges; }
            set
            {
                if (MaxNumberOfInterchanges.Equals(value)) return;
                maxNumberOfInterchanges = value;
                RaisePropertyChanged("MaxNumberOfInterchanges");
            }
        }

        [Required]
        public int? MaxNumberOfODPairsOnPathReport
        {
            get { return maxNumberOfODPairsOnPathReport; }
            set
            {
                if (MaxNumberOfODPairsOnPathReport.Equals(value)) return;
                maxNumberOfODPairsOnPathReport = value;
                RaisePropertyChanged("MaxNumberOfODPairsOnPathReport");
            }
        }

        [Required]
        public uint? MaxODCrowFliesDistance
        {
            get { return maxODCrowFliesDistance; }
            set
            {
                if (MaxODCrowFliesDistance.Equals(value)) return;
                maxODCrowFliesDistance = value;
                RaisePropertyChanged("MaxODCrowFliesDistance");
            }
        }

        /// <summary>
        /// Required on a plain bool can never see an empty value, so it never fails. The same holds
        /// for the enum WorkingPeriodWeekDay.
        /// </summary>
        [Required]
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
        /// Seeded to 150, while HasStopClustering is left false.
        /// </summary>
        [Required]
        public int? StopClusteringAccuracy
        {
            get { return stopClusteringAccuracy; }
            set
            {
                if (StopClusteringAccuracy.Equals(value)) return;
                stopClusteringAccuracy = value;
                RaisePropertyChanged("StopClusteringAccuracy");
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

        [Required]
        [Min(1, ErrorMessage = "Must be greater than 1.")]
        public uint? StopHoppingPenalty
        {
            get { return stopHoppingPenalty; }
            set
            {
                if (StopHoppingPenalty.Equals(value)) return;
                stopHoppingPenalty = value;
                RaisePropertyChanged("StopHoppingPenalty");
            }
        }

        /// <summary>
        /// Min(0) fails negative values and passes 0. The default of 60 passes, while
        /// HasTimeCatchment is left false.
        /// </summary>
        [Required]
        [Min(0, ErrorMessage = "Must be greater than 0.")]
        public int? TimeCatchment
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
        /// Only null fails validation, as no range attribute is declared. The defaults are 4.8 for
        /// speed and 1.2 for variance.
        /// </summary>
        [Required]
        public double? WalkSpeedWhenNotOnNetwork
        {
            get { return walkSpeedWhenNotOnNetwork; }
            set
            {
                // The exact double equality means any different value, however close, is stored
                // and raises a notification.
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

        /// <summary>
        /// Part of the class-level comparison, so a change here can make the pair fail even though
        /// this property on its own is valid.
        /// </summary>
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

        /// <summary>
        /// The enum defaults to Monday in the constructor. The equality check works on the enum
        /// value, so no nullable handling is needed.
        /// </summary>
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
        /// Backing fields read and written only through the properties above. Nullable ones start
        /// null and bool ones start false until the constructor assigns them.
        /// </summary>
        private bool applyExtentBuffer;
        private bool applyMaxNumberOfFirstStops;
        private bool applyMaxNumberOfInterchanges;
        private int? extentBuffer;
        private bool hasStopClustering;
        private bool hasTimeCatchment;
        private uint? interchangePenalty;
        private bool isNumberOfDestinationPerOriginLimited;
        private int? maxConcurrentProcess;
        private int? maxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad;
        private uint? maxExternalConnectionDistance;
        private uint? maxInternalConnectionDistance;
        private int? maxNumberOfDestinationPerOrigin;
        private int? maxNumberOfFirstStops;
        private int? maxNumberOfInterchanges;
        private int? maxNumberOfODPairsOnPathReport;
        private uint? maxODCrowFliesDistance;
        private bool returnAccessibleResultOnly;
        private int? stopClusteringAccuracy;
        private uint? stopFrequencyPerHour;
        private uint? stopHoppingPenalty;
        private int? timeCatchment;
        private double? walkSpeedWhenNotOnNetwork;
        private double? walkVarianceWhenNotOnNetwork;
        private DateTime? workingPeriodArrivalTime;
        private DateTime? workingPeriodDepartureTime;
        private DayOfWeek workingPeriodWeekDay;
    }
}
