// Replacement for the Spitfire engine's contract, written for this project from its callers.
namespace Spitfire.Contract
{
    /// <summary>Default speeds (km/h) of one road type, per mode and direction.</summary>
    public class RoadTypeSpeed
    {
        public int Code { get; set; }
        public double CarSpeed { get; set; }
        public double ReverseCarSpeed { get; set; }
        public double Car2 { get; set; }
        public double RevCar2 { get; set; }
        public double Car3 { get; set; }
        public double RevCar3 { get; set; }
        public double Car4 { get; set; }
        public double RevCar4 { get; set; }
        public double Car5 { get; set; }
        public double RevCar5 { get; set; }
        public double Car6 { get; set; }
        public double RevCar6 { get; set; }
        public double WalkSpeed { get; set; }
        public double ReverseWalkSpeed { get; set; }
        public double CycleSpeed { get; set; }
        public double ReverseCycleSpeed { get; set; }
    }
}
