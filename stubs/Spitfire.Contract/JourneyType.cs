// Replacement for the Spitfire engine's contract, written for this project from its callers.
namespace Spitfire.Contract
{
    /// <summary>
    /// The kind of one leg or journey: None, the walk legs of the engine, and the journey purposes
    /// that imported point files carry. Stored as its integer in JourneyBreakDowns.JourneyType.
    /// </summary>
    public enum JourneyType
    {
        None = 0,
        Walk,
        WALK_EGRESS,
        Unplanned,
        Work,
        Volunteering,
        Education,
        Other,
        GoingHome,
        Unknown,
        Holiday,
        DepartToWork,
        LeaveWork,
        DepartToHome,
        BusinessTrip
    }
}
