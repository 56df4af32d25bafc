// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GTFS;
using GTFS.Entities;
using GTFS.Entities.Enumerations;
using GTFS.GTFSReadWriter.Contracts;

namespace Basemap.IO.Core.Helper.GTFSToPTNetwork
{
    /// <summary>Reads the rows of one GTFS entity from a feed folder or zip.</summary>
    public class GTFSEntityReader<T> : IGTFSEntityReader<T> where T : new()
    {
        public IEnumerable<T> Read(string path, CancellationToken cancellationToken = default)
        {
            return new GTFSReader<GTFSFeed>().ReadEntities<T>(path, cancellationToken);
        }
    }

    /// <summary>Reads the dates a feed's calendars cover.</summary>
    public class GTFSMetadataReader : IGTFSMetadataReader
    {
        public (DateTime StartDate, DateTime EndDate) ReadCalendarExtent(string path, CancellationToken cancellationToken = default)
        {
            var reader = new GTFSReader<GTFSFeed>();
            var calendars = reader.ReadEntities<Calendar>(path, cancellationToken).ToList();
            var calendarDates = reader.ReadEntities<CalendarDate>(path, cancellationToken).ToList();
            var removed = new HashSet<(string, DateTime)>(calendarDates.Where(d => d.ExceptionType == ExceptionType.Removed).Select(d => (d.ServiceId, d.Date.Date)));
            var dates = calendarDates.Where(d => d.ExceptionType == ExceptionType.Added).Select(d => d.Date.Date).ToList();
            foreach (var calendar in calendars)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var days = new[] { calendar.Sunday, calendar.Monday, calendar.Tuesday, calendar.Wednesday, calendar.Thursday, calendar.Friday, calendar.Saturday };
                bool Runs(DateTime date) => days[(int)date.DayOfWeek] && !removed.Contains((calendar.ServiceId, date));
                // A week holds every weekday, so the search ends unless the few running days near each end are all removed.
                for (var date = calendar.StartDate.Date; date <= calendar.EndDate.Date; date = date.AddDays(1))
                {
                    if (Runs(date))
                    {
                        dates.Add(date);
                        break;
                    }
                }

                for (var date = calendar.EndDate.Date; date >= calendar.StartDate.Date; date = date.AddDays(-1))
                {
                    if (Runs(date))
                    {
                        dates.Add(date);
                        break;
                    }
                }
            }

            if (!dates.Any())
            {
                throw new InvalidOperationException("The GTFS feed at '" + path + "' runs no service on any date.");
            }

            return (dates.Min(), dates.Max());
        }
    }
}
