/*
 * Holds one origin-destination pairing: the id, name and X/Y coordinates of each end, the
 * destination's Hansen weight, the journey time between the two, and the resulting Hansen score.
 */
namespace Core.Contract.Spitfire.Hansen
{
    public class HansenResult
    {
        public int OriginId { get; set; }
        public string OriginName { get; set; }
        public double OriginXCoord { get; set; }
        public double OriginYCoord { get; set; }
        public int DestinationId { get; set; }
        public string DestinationName { get; set; }
        public double DestinationXCoord { get; set; }
        public double DestinationYCoord { get; set; }
        public double DestinationHansenWeight { get; set; }
        public double JourneyTime { get; set; }
        public double HansenScore { get; set; }
    }
}
