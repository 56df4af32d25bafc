/*
 * Immutable value type pairing a stop and a service with a trip-time count and a departure time,
 * all plain ints set once through the constructor.
 */
namespace Core.Contract.Interfaces.StopFrequency
{
    public readonly struct StopFrequencyItem
    {
        public StopFrequencyItem(int stopId, int serviceId, int numberOfTripTimes, int departureTime)
        {
            this.StopId = stopId;
            this.ServiceId = serviceId;
            this.NumberOfTripTimes = numberOfTripTimes;
            this.DepartureTime = departureTime;
        }

        public int StopId { get; }

        public int ServiceId { get; }

        public int NumberOfTripTimes { get; }

        public int DepartureTime { get; }
    }
}
