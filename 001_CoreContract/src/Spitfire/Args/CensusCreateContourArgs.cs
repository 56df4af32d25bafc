using System.Collections.Generic;
using Core.Contract.Spitfire.Demographic;

namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// Inputs of a census contour: the origins with their census values, the catchment, the
    /// result and destination headers, the value that marks "no result" and the furthest distance
    /// at which a dummy origin may stand in for an area without one.
    /// </summary>
    public class CensusCreateContourArgs
    {
        public Dictionary<int?, CensusOriginContract> OriginWithCensusInfo { get; set; }

        public double Catchment { get; set; }

        public int ResultHeaderId { get; set; }

        public int DestinationHeaderId { get; set; }

        public int IgnoreValue { get; set; }

        public double MaxDummyDistance { get; set; }
    }
}
