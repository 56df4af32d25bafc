/*
 * Holds the first and last date of a GTFS feed calendar for binding; each setter stores a new date
 * and raises a change notification, while setting an equal date does nothing.
 */
using Core.Common;
using PointMap.Wpf;
using System;

namespace Core.Contract.Gtfs
{
    public class GtfsCalendarExtentModel : ObservableObject
    {
        private DateTime startDate;

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime StartDate
        {
            get => startDate;
            set
            {
                // DateTime.Equals compares ticks only, so dates differing only in Kind raise
                // nothing; a new instance holds DateTime.MinValue in both dates, and start and end
                // are never checked against each other.
                if (DateTime.Equals(startDate, value))
                {
                    return;
                }

                startDate = value;
                OnPropertyChanged(nameof(this.StartDate));
            }
        }

        private DateTime endDate;

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        public DateTime EndDate
        {
            get => endDate;
            set
            {
                if (DateTime.Equals(endDate, value))
                {
                    return;
                }

                endDate = value;
                OnPropertyChanged(nameof(this.EndDate));
            }
        }
    }
}
