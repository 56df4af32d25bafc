/*
 * One demographic result row that also serves as its own equality comparer: two rows are equal
 * when their destination ids match, so passing an instance to Distinct keeps one row per
 * destination.
 */
using System.Collections.Generic;

namespace Core.Contract.Spitfire.DataTransferObjects
{
    public class DemographicResultContractDto : IEqualityComparer<DemographicResultContractDto>
    {
        public int DestinationId { get; set; }
        public string DestinationName { get; set; }
        public int OriginId { get; set; }
        public double TotalJourneyCost { get; set; }

        public bool Equals(DemographicResultContractDto x, DemographicResultContractDto y)
        {
            // A null argument throws here.
            return x.DestinationId.Equals(y.DestinationId);
        }

        public int GetHashCode(DemographicResultContractDto obj)
        {
            return obj.DestinationId.GetHashCode();
        }
    }
}
