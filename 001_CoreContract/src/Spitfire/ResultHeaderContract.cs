/*
 * Serializable header describing one calculation result. It records identity and timestamps, the
 * networks and origin and destination sets used, the working period, the routing and catchment
 * settings as plain values, and the result rows. Properties are auto-properties with no validation
 * or change notification; only the constructor and the two computed labels hold logic. Several
 * settings kept as enums, doubles or unsigned values on OriginBaseCalculationOptionSource appear
 * here as strings or ints.
 */
using System;
using System.Collections.Generic;
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using Spitfire.Contract;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class ResultHeaderContract
        : IResultHeaderContract
    {
        /// <summary>
        /// Results starts as an empty list so readers can enumerate it without a null check, though
        /// its setter still accepts null. Each instance gets the local creation time and its own
        /// Guid, which the setters may later overwrite.
        /// </summary>
        public ResultHeaderContract()
        {
            Results = new List<global::Spitfire.Contract.Result>();
            CreatedOn = DateTime.Now;
            Guid = Guid.NewGuid();
        }

        #region Properties

        /// <summary>
        /// Local time from DateTime.Now, not UTC.
        /// </summary>
        public DateTime                                                       CreatedOn                                                                    { get; set; }
        public string                                                         Description                                                                  { get; set; }
        public int                                                            HeaderId                                                                     { get; set; }
        public string                                                         Name                                                                         { get; set; }
        public int                                                            NumberOfItems                                                                { get; set; }
        public bool                                                           IsActive                                                                     { get; set; }
        /// <summary>
        /// New for every construction; HeaderId, by contrast, stays 0 until assigned.
        /// </summary>
        public Guid                                                           Guid                                                                         { get; set; }
        public int                                                            InternalProjection                                                           { get; set; }
        public int                                                            ExternalProjection                                                           { get; set; }
        public int                                                            PTNetworkId                                                                  { get; set; }
        public int                                                            RoadNetworkId                                                                { get; set; }
        /// <summary>
        /// The header ids and the OriginHeaderName and DestinationHeaderName text further down are
        /// set independently; nothing here keeps them consistent.
        /// </summary>
        public int                                                            OriginHeaderId                                                               { get; set; }
        public int                                                            DestinationHeaderId                                                          { get; set; }
        public string                                                         Extent                                                                       { get; set; }
        /// <summary>
        /// Nothing here checks that MinValidValue does not exceed MaxValidValue.
        /// </summary>
        public double                                                         MinValidValue                                                                { get; set; }
        public double                                                         MaxValidValue                                                                { get; set; }
        public CalculationMode                                                CalculationMode                                                              { get; set; }
        /// <summary>
        /// Held as text rather than the AccessibilityType enum of the calculation options;
        /// DisplayName shows it unchanged.
        /// </summary>
        public string                                                         AccessibilityType                                                            { get; set; }
        public string                                                         SpeedColumn                                                                  { get; set; }
        public string                                                         SelectedPTVehicleTypes                                                       { get; set; }
        public string                                                         SelectedDRTServices                                                          { get; set; }
        public string                                                         WorkingPeriodWeekDay                                                         { get; set; }
        /// <summary>
        /// Working-period times are DateTime.MinValue until assigned.
        /// </summary>
        public DateTime                                                       WorkingPeriodDepartureTime                                                   { get; set; }
        public DateTime                                                       WorkingPeriodArrivalTime                                                     { get; set; }
        public DateTime                                                       WorkingPeriodReturnDepartureTime                                             { get; set; }
        public DateTime                                                       WorkingPeriodReturnArrivalTime                                               { get; set; }
        /// <summary>
        /// Each Has, Apply or Is flag in this list is independent of the value beside it. The
        /// header keeps the value even when its flag is false, so readers must test the flag.
        /// </summary>
        public bool                                                           HasStopFrequency                                                             { get; set; }
        /// <summary>
        /// An int here, while the options class holds StopFrequencyPerHour as uint.
        /// </summary>
        public int                                                            StopFrequencyPerHour                                                         { get; set; }
        public double                                                         WalkSpeedWhenNotOnNetwork                                                    { get; set; }
        public double                                                         WalkVarianceWhenNotOnNetwork                                                 { get; set; }
        /// <summary>
        /// An int here, while the options class holds a double, so a fractional distance cannot be
        /// stored unchanged.
        /// </summary>
        public int                                                            MaxODCrowFliesDistance                                                       { get; set; }
        public bool                                                           HasTimeCatchment                                                             { get; set; }
        public int                                                            TimeCatchment                                                                { get; set; }
        public bool                                                           HasDistanceCatchment                                                         { get; set; }
        public int                                                            DistanceCatchment                                                            { get; set; }
        public bool                                                           ReturnAccessibleResultOnly                                                   { get; set; }
        public bool                                                           NormalizeRoads                                                               { get; set; }
        public bool                                                           IsNumberOfDestinationPerOriginLimited                                        { get; set; }
        public int                                                            MaxNumberOfDestinationPerOrigin                                              { get; set; }
        public bool                                                           ApplyExtentBuffer                                                            { get; set; }
        /// <summary>
        /// An int, while the options class stores a double extent buffer defaulting to 5, with
        /// per-mode values 1 and 2.
        /// </summary>
        public int                                                            ExtentBuffer                                                                 { get; set; }
        /// <summary>
        /// An int here; the options class keeps the same-named distance as uint.
        /// </summary>
        public int                                                            MaxExternalConnectionDistance                                                { get; set; }
        public int                                                            MaxInternalConnectionDistance                                                { get; set; }
        public int                                                            InterchangePenalty                                                           { get; set; }
        public int                                                            StopHoppingPenalty                                                           { get; set; }
        public bool                                                           HasStopClustering                                                            { get; set; }
        public int                                                            StopClusteringAccuracy                                                       { get; set; }
        public int                                                            MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad                      { get; set; }
        public bool                                                           ApplyMaxNumberOfFirstStops                                                   { get; set; }
        public int                                                            MaxNumberOfFirstStops                                                        { get; set; }
        public bool                                                           ApplyMaxNumberOfInterchanges                                                 { get; set; }
        public int                                                            MaxNumberOfInterchanges                                                      { get; set; }
        public bool                                                           UseRoadNetworkForInternalInterchange                                         { get; set; }
        public string                                                         Direction                                                                    { get; set; }
        /// <summary>
        /// Text rather than the CalculationType enum used by the options class.
        /// </summary>
        public string                                                         CalculationType                                                              { get; set; }
        public int                                                            IgnoreValue                                                                  { get; set; }
        /// <summary>
        /// The global:: prefix is needed because inside Core.Contract.Spitfire the name Spitfire
        /// would resolve to this namespace, not to Spitfire.Contract.
        /// </summary>
        public IEnumerable<global::Spitfire.Contract.Result>                  Results                                                                      { get; set; }
        public string                                                         OriginHeaderName                                                             { get; set; }
        public string                                                         DestinationHeaderName                                                        { get; set; }
        /// <summary>
        /// DisplayName treats a header as merged only when both ids are positive; zero or a
        /// negative id in either one means not merged.
        /// </summary>
        public int                                                            ResultHeaderId1                                                              { get; set; }
        public int                                                            ResultHeaderId2                                                              { get; set; }
        /// <summary>
        /// Within this class, IsODMatching only feeds IsOdMatchingHeaderAnnotation below.
        /// </summary>
        public bool                                                           IsODMatching                                                                 { get; set; }
        /// <summary>
        /// Set independently of DestinationsContainHansenWeighting on the options class; nothing
        /// here copies one to the other.
        /// </summary>
        public bool ContainsHansenWeighting { get; set; }
        public string DisplayName
        {
            get
            {
                // For example, ResultHeaderId1 3 and ResultHeaderId2 7 give "Merged" whatever the
                // item count or access type.
                if (ResultHeaderId1 > 0 && ResultHeaderId2 > 0)
                {
                    return "Merged";
                }
                // A zero or negative NumberOfItems adds the " (CSV)" suffix, so 0 items with
                // AccessibilityType "Driving" gives "Driving (CSV)". A null AccessibilityType
                // yields " (CSV)" here and null on the final return.
                if (NumberOfItems < 1)
                {
                    return AccessibilityType + " (CSV)";
                }
                return AccessibilityType;
            }
        }

        public string IsOdMatchingHeaderAnnotation
        {
            get
            {
                // Non-matching headers get an empty string, not null, so the label can be
                // concatenated or bound directly.
                if (!IsODMatching)
                {
                    return string.Empty;
                }

                return "OD";
            }
        }

        public bool EnhancedOutput { get; set; }
        /// <summary>
        /// Null is distinct from 0 and means no maximum wait time was stored.
        /// </summary>
        public int? MaximumWaitTime { get; set; }

        #endregion
    }
}
