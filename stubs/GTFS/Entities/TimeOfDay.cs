// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;
using System.Globalization;

namespace GTFS.Entities
{
    /// <summary>
    /// A GTFS time "H:MM:SS" measured from noon minus 12h of the service day; hours may pass 23.
    /// </summary>
    public struct TimeOfDay : IComparable<TimeOfDay>
    {
        public int Hours { get; set; }

        public int Minutes { get; set; }

        public int Seconds { get; set; }

        public int TotalSeconds => Hours * 3600 + Minutes * 60 + Seconds;

        public static TimeOfDay FromTotalSeconds(int totalSeconds)
        {
            return new TimeOfDay { Hours = totalSeconds / 3600, Minutes = totalSeconds / 60 % 60, Seconds = totalSeconds % 60 };
        }

        /// <summary>
        /// Parses "H:MM:SS" or "HH:MM:SS".
        /// </summary>
        public static TimeOfDay Parse(string value)
        {
            var parts = value.Trim().Split(':');
            if (parts.Length != 3)
            {
                throw new FormatException($"'{value}' is not a GTFS time (HH:MM:SS).");
            }

            return new TimeOfDay
            {
                Hours = int.Parse(parts[0], CultureInfo.InvariantCulture),
                Minutes = int.Parse(parts[1], CultureInfo.InvariantCulture),
                Seconds = int.Parse(parts[2], CultureInfo.InvariantCulture)
            };
        }

        public int CompareTo(TimeOfDay other) => TotalSeconds.CompareTo(other.TotalSeconds);

        public override string ToString() => $"{Hours:00}:{Minutes:00}:{Seconds:00}";
    }
}
