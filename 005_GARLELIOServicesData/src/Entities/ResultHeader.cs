/*
 * Entity class for a header row that records the settings behind a set of Result rows and owns
 * those rows and its ServiceUsages rows through ResultHeaderId. Column lengths and both child
 * relationships are set in ResultHeaderConfiguration. No HasKey call is made, so ResultHeaderId
 * becomes the key through EF's ClassName+Id convention.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Entities;

namespace GARLELIO.Services.Data.Entities
{
    public class ResultHeader : IDataTableModel, IHeaderedEntity
    {
        /// <summary>
        /// New headers start in RowStatus.Importing, and both child collections start empty so
        /// children can be added before the first save; EF then fills each child's ResultHeaderId
        /// from the generated key.
        /// </summary>
        public ResultHeader()
        {
            Status = GARLELIO.Services.Data.Contract.Entities.RowStatus.Importing;
            Results = new List<Result>();
            ServiceUsageCounts = new List<ServiceUsages>();
        }

        /// <summary>
        /// As an int key found by convention, this is an identity column by default, so it reads 0
        /// on a new header until SaveChanges returns.
        /// </summary>
        public int ResultHeaderId { get; set; }

        public int? PTNetworkId { get; set; }

        public int? RoadNetworkId { get; set; }

        /// <summary>
        /// Stop or Road Node Id Provided. It can reference to PTStop or DRTRoad Node Id.
        /// </summary>
        public int? OriginHeaderId { get; set; }

        /// <summary>
        /// Stop or Road Node Id Provided. It can reference to PTStop or DRTRoad Node Id.
        /// </summary>
        public int? DestinationHeaderId { get; set; }

        public string Extent { get; set; }
        public double? MinValidValue { get; set; }
        public double? MaxValidValue { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string CalculationMode { get; set; }

        public string AccessibilityType { get; set; }

        public string SpeedColumn { get; set; }

        public string SelectedPTVehicleTypes { get; set; }

        public string SelectedDRTServices { get; set; }

        public string WorkingPeriodWeekDay { get; set; }

        /// <summary>
        /// The four working-period times are non-nullable DateTime. Left unset, they hold
        /// DateTime.MinValue, which lies outside SQL Server's datetime range, the type EF6 uses for
        /// DateTime by default, so the save would fail.
        /// </summary>
        public DateTime WorkingPeriodDepartureTime { get; set; }

        public DateTime WorkingPeriodArrivalTime { get; set; }

        public DateTime WorkingPeriodReturnDepartureTime { get; set; }

        public DateTime WorkingPeriodReturnArrivalTime { get; set; }

        /// <summary>
        /// Several settings are a flag and a value in separate nullable columns, such as this one
        /// with StopFrequencyPerHour. This class does not link the two, so a value can be stored
        /// while its flag is false or null.
        /// </summary>
        public bool? HasStopFrequency { get; set; }

        public int? StopFrequencyPerHour { get; set; }

        public double? WalkSpeedWhenNotOnNetwork { get; set; }

        public double? WalkVarianceWhenNotOnNetwork { get; set; }

        public int? MaxODCrowFliesDistance { get; set; }

        public bool? HasTimeCatchment { get; set; }

        public int? TimeCatchment { get; set; }

        public bool? HasDistanceCatchment { get; set; }

        public int? DistanceCatchment { get; set; }

        public bool? ReturnAccessibleResultOnly { get; set; }

        public bool? NormalizeRoads { get; set; }

        public bool? IsNumberOfDestinationPerOriginLimited { get; set; }

        public int? MaxNumberOfDestinationPerOrigin { get; set; }

        public bool? ApplyExtentToRoadNetwork { get; set; }

        public int? ExtentBufferForRoadNetwork { get; set; }

        public int? MaxExternalConnectionDistance { get; set; }

        public int? MaxInternalConnectionDistance { get; set; }

        public int? InterchangePenalty { get; set; }

        public int? StopHoppingPenalty { get; set; }

        public bool? HasStopClustering { get; set; }

        public int? StopClusteringAccuracy { get; set; }

        public int? MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad { get; set; }

        public bool? ApplyMaxNumberOfFirstStops { get; set; }

        public int? MaxNumberOfFirstStops { get; set; }

        public bool? ApplyMaxNumberOfInterchanges { get; set; }

        public int? MaxNumberOfInterchanges { get; set; }

        public bool? UseRoadNetworkForInternalInterchange { get; set; }

        public string Direction { get; set; }

        public string CalculationType { get; set; }

        public int? IgnoreValue { get; set; }

        /// <summary>
        /// ResultHeaderId1 and ResultHeaderId2 are plain non-nullable ints with no relationship
        /// configured in ResultHeaderConfiguration, so they store 0 unless assigned.
        /// </summary>
        public int ResultHeaderId1 { get; set; }

        public int ResultHeaderId2 { get; set; }
        
        public bool IsODMatching { get; set; }

        public bool EnhancedOutput { get; set; }

        public bool ContainsHansenWeighting { get; set; }

        public DateTime CreatedOn { get; set; }

        public RowStatus Status { get; set; }

        public int? MaximumWaitTime { get; set; }

        // Navigation Properties
        public virtual ICollection<Result> Results { get; set; }
        public virtual ICollection<ServiceUsages> ServiceUsageCounts { get; set; }
    }
}
