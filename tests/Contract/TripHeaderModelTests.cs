/*
 * Checks what TripHeaderModel.CheckBackwardsTiming reports and flags for trips built from text
 * times, including a run across midnight and stops with a missing time. It also checks how hhmm
 * integers past midnight convert to and from TimeSpan. With arrivals hidden, a trip's arrivals are
 * expected to be ignored and then replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Contract.Spitfire;
using Xunit;

namespace Tests.Contract
{
    public class TripHeaderModelTests
    {
        /// <summary>
        /// Each (arrival, departure) pair is parsed with TimeSpan.Parse, and a null string becomes
        /// a null time, so a stop can lack either time.
        /// </summary>
        private static TripHeaderModel Trip(params (string arrival, string departure)[] times)
        {
            return new TripHeaderModel
            {
                TripTimes = times.Select(t => new TripTimeModel
                {
                    ArrivalTime = t.arrival == null ? (TimeSpan?)null : TimeSpan.Parse(t.arrival),
                    DepartureTime = t.departure == null ? (TimeSpan?)null : TimeSpan.Parse(t.departure)
                }).ToList()
            };
        }

        /// <summary>
        /// Yields each stop's InvalidArrivalTime in stop order, which CheckBackwardsTiming is
        /// expected to set.
        /// </summary>
        private static IEnumerable<bool> Flags(TripHeaderModel trip) => trip.TripTimes.Select(t => t.InvalidArrivalTime);

        [Fact]
        public void Backwards_timing_flags_the_later_stop_but_a_night_run_passes()
        {
            var backwards = Trip(("10:00", "10:00"), ("10:30", "10:30"), ("10:20", "10:20"));
            // The backwards trip drops from 10:30 to 10:20, so only its third stop should be
            // flagged; the night run goes from 23:50 to 00:10 and is expected to pass.
            var nightRun = Trip(("23:40", "23:40"), ("23:50", "23:50"), ("00:10", "00:10"));

            Assert.True(backwards.CheckBackwardsTiming(showArrivalTimes: true));
            Assert.Equal(new[] { false, false, true }, Flags(backwards));
            Assert.True(backwards.HasInvalidTime);
            Assert.False(nightRun.CheckBackwardsTiming(showArrivalTimes: true));
            Assert.False(nightRun.HasInvalidTime);
            // A call past midnight is stored as hours past 24, and read back to the same time.
            Assert.Equal((short)2530, TripTimeModel.GetIntFromTimeSpan(TimeSpan.Parse("1.01:30")));
            // 1.01:30 is one day and 01:30, which is 25 h 30 min, so the hhmm value is 2530, and
            // 2530 reads back as that same span.
            Assert.Equal(TimeSpan.Parse("1.01:30"), TripTimeModel.GetTimeSpanFromInt(2530));
        }

        [Fact]
        public void A_stop_that_arrives_after_it_departs_or_lacks_a_time_is_flagged_when_arrivals_are_shown()
        {
            // The first stop arrives at 10:05 but departs at 10:00, and the second has no
            // departure, so both are expected to be flagged.
            var trip = Trip(("10:05", "10:00"), ("10:10", null), ("10:20", "10:20"));

            Assert.True(trip.CheckBackwardsTiming(showArrivalTimes: true));
            Assert.Equal(new[] { true, true, false }, Flags(trip));
        }

        [Fact]
        public void With_departures_only_the_arrivals_are_ignored()
        {
            var trip = Trip(("10:05", "10:00"), ("09:00", "10:10"));

            Assert.False(trip.CheckBackwardsTiming(showArrivalTimes: false));
            // The 09:00 arrival comes before the previous departure, yet nothing is reported, and
            // afterwards that arrival is expected to equal its stop's departure, 10:10.
            Assert.Equal(TimeSpan.Parse("10:10"), trip.TripTimes[1].ArrivalTime);
        }
    }
}
