/*
 * Header contract for stored results, with network ids, origin and destination header ids and
 * names, calculation mode, working period, walk settings and validity bounds.
 */
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using System;

namespace Core.Contract.Spitfire
{
    public interface IResultHeaderContract : IBaseSpitfireDatabaseContractObject
    {
        int PTNetworkId { get; set; }
        int RoadNetworkId { get; set; }
        int OriginHeaderId { get; set; }
        string OriginHeaderName { get; set; }
        string DestinationHeaderName { get; set; }
        string Extent { get; set; }
        /// <summary>
        /// The valid value bounds are doubles, while IgnoreValue below is an integer.
        /// </summary>
        double MinValidValue { get; set; }
        double MaxValidValue { get; set; }
        CalculationMode CalculationMode { get; set; }
        string WorkingPeriodWeekDay { get; set; }
        /// <summary>
        /// Times are full DateTime values, while the weekday is held separately as text.
        /// </summary>
        DateTime WorkingPeriodDepartureTime { get; set; }
        DateTime WorkingPeriodArrivalTime { get; set; }
        double WalkSpeedWhenNotOnNetwork { get; set; }
        double WalkVarianceWhenNotOnNetwork { get; set; }
        int IgnoreValue { get; set; }
        int DestinationHeaderId { get; set; }
        int MaxExternalConnectionDistance { get; set; }
        bool ContainsHansenWeighting { get; set; }
    }
}
