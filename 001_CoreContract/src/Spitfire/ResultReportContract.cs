/*
 * One result-report row: an origin-to-destination entry under a result header, with names,
 * coordinates, and total journey distance and time; every value except the two identifiers and the
 * names may be null.
 */
namespace Core.Contract.Spitfire
{
    public class ResultReportContract
    {
        public int ResultHeaderId { get; set; }
        public int ResultId { get; set; }
        public int? OriginId { get; set; }
        public string OriginName { get; set; }
        public double? OriginXCoord { get; set; }
        public double? OriginYCoord { get; set; }
        public int? DestinationId { get; set; }
        public string DestinationName { get; set; }
        public string DestinationDescription { get; set; }
        public double? DestinationXCoord { get; set; }
        public double? DestinationYCoord { get; set; }
        public double? TotalJourneyDistance { get; set; }
        public double? TotalJourneyTime { get; set; }
    }
}
