// Replacement for the Spitfire engine's contract, written for this project from its callers.
using System.Collections.Generic;

namespace Spitfire.Contract.Model.Raptor
{
    /// <summary>What a RAPTOR run returns: one item per origin-destination pair, and trip use counts.</summary>
    public class RaptorOutput
    {
        public Dictionary<(int originId, int destId), ExtendedODPathItem> Results { get; set; } = new Dictionary<(int originId, int destId), ExtendedODPathItem>();

        /// <summary>How many of the returned journeys ride each trip, keyed by TripHeaderId.</summary>
        public IDictionary<int, int> NumberOfServiceUsages { get; set; } = new Dictionary<int, int>();
    }

    /// <summary>The best journey of one pair. Times of day are HHMM numbers, durations minutes.</summary>
    public class ExtendedODPathItem
    {
        public JourneyBreakDown BreakDown { get; set; }

        /// <summary>Latest time to leave the origin for this journey (HHMM).</summary>
        public float BestDepartureTime { get; set; }

        public float TotalJourneyTime { get; set; }
        public int NumberOfInterchanges { get; set; }
        public float TotalWaitTime { get; set; }
        public IReadOnlyDictionary<JourneyType, float> TimeOnEachMode { get; set; } = new Dictionary<JourneyType, float>();

        /// <summary>The legs, filled when the path was asked for.</summary>
        public List<PTRouteItem> Path { get; set; }
    }

    /// <summary>Arithmetic on HHMM times of day (08:05 is 805).</summary>
    public static class TimeUtils
    {
        public static float ToMinutes(float hhmm)
        {
            var hours = (int)(hhmm / 100);
            return hours * 60 + (hhmm - hours * 100);
        }

        public static float ToHHMM(float minutes)
        {
            var hours = (int)(minutes / 60);
            return hours * 100 + (minutes - hours * 60);
        }

        public static float AddMinutes(float hhmm, float minutes)
        {
            return ToHHMM(ToMinutes(hhmm) + minutes);
        }

        /// <summary>Rounds to the nearest whole minute, e.g. 859.6 gives 900.</summary>
        public static short Round(float hhmm)
        {
            return (short)ToHHMM((float)System.Math.Round(ToMinutes(hhmm)));
        }
    }
}
