/*
 * Report row whose values are all text; the DisplayName attributes give column captions to
 * components that read property descriptors, so PercentageOrSum shows as "Type".
 */
using System.ComponentModel;

namespace Core.Contract.Spitfire.DataTransferObjects
{
    public class DemographicEnireAreaReport
    {
        [DisplayName("Type")]
        public string PercentageOrSum { get; set; }

        [DisplayName("Census Header Name")]
        public string CensusHeaderName { get; set; }

        [DisplayName("From Time")]
        public string FromTime { get; set; }

        [DisplayName("To Time")]
        public string ToTime { get; set; }

        [DisplayName("Destination Name")]
        public string DestinationName { get; set; }

        [DisplayName("Value")]
        public string Value { get; set; }
    }
}
