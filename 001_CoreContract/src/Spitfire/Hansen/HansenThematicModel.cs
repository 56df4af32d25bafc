namespace Core.Contract.Spitfire.Hansen
{
    /// <summary>
    /// One origin of a Hansen thematic map: its place and the sum of its Hansen scores.
    /// </summary>
    public class HansenThematicModel
    {
        public HansenThematicModel(int originId, double originXCoord, double originYCoord, double totalHansenScore)
        {
            OriginId = originId;
            OriginXCoord = originXCoord;
            OriginYCoord = originYCoord;
            TotalHansenScore = totalHansenScore;
        }

        public int OriginId { get; set; }
        public double OriginXCoord { get; set; }
        public double OriginYCoord { get; set; }
        public double TotalHansenScore { get; set; }
    }
}
