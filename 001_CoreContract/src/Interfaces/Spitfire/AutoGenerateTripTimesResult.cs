/*
 * Result wrapper holding a single trip header model.
 */
namespace Core.Contract.Interfaces.Spitfire
{
    using Core.Contract.Spitfire;

    public class AutoGenerateTripTimesResult
    {
        public TripHeaderModel TripHeader { get; set; }
    }
}
