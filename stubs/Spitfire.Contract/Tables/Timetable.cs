// Replacement for the Spitfire engine's contract, written for this project from its callers.
using System.Collections.Generic;

namespace Spitfire.Contract.Tables
{
    /// <summary>The public transport timetable a RAPTOR search runs over.</summary>
    public class Timetable
    {
        public List<TimetableStop> Stops { get; set; } = new List<TimetableStop>();
        public List<TimetableTrip> Trips { get; set; } = new List<TimetableTrip>();
    }

    /// <summary>A stop, in the coordinates of the origins and destinations (metres).</summary>
    public class TimetableStop
    {
        public int StopId { get; set; }
        public string Name { get; set; }
        public double XCoord { get; set; }
        public double YCoord { get; set; }
    }

    /// <summary>One run of a vehicle, with its calls in running order.</summary>
    public class TimetableTrip
    {
        public int TripHeaderId { get; set; }
        public string ServiceNumber { get; set; }
        public List<TimetableStopTime> StopTimes { get; set; } = new List<TimetableStopTime>();
    }

    /// <summary>A call of a trip at a stop; times in minutes after midnight.</summary>
    public class TimetableStopTime
    {
        public int StopId { get; set; }
        public float Arrival { get; set; }
        public float Departure { get; set; }
    }
}
