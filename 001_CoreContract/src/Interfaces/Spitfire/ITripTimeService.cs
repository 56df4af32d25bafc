/*
 * Declares switching a trip time index on or off through a connection string, saving trip time
 * models, and converting times between nullable TimeSpan, nullable Int16 and string.
 */
using Core.Contract.Spitfire;

using System;
using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface ITripTimeService
    {
        bool IsTripTimeIndexEnabled(string connectionString);

        void DisableTripTimeIndex(string connectionString);

        void EnableTripTimeIndex(string connectionString);

        void AddOrUpdateTripTimes(IList<TripTimeModel> tripTimeModels);

        /// <summary>
        /// The int form is an Int16, so it can only hold values from -32768 to 32767; both
        /// conversions pass nulls through the nullable types.
        /// </summary>
        Int16? GetIntFromTimeSpan(TimeSpan? time);

        TimeSpan? GetTimeSpanFromInt(Int16? time);

        string GetTimeString(Int16? time);
    }
}
