/*
 * Manages the TripTime table. It disables and rebuilds a fixed set of its indexes with raw SQL,
 * and reports whether they are enabled by checking one of them. It saves trip time models by
 * splitting them into inserts (id 0) and updates (positive id), each using its own context for the
 * active project and mapping models onto entities with AutoMapper. Helper methods convert between
 * TimeSpan values and short integers that hold hours and minutes as HHMM digits.
 */
using AutoMapper;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GARLELIO.Services.Data.Entities;


namespace Core.Service.Spitfire
{
    public class TripTimeService : BaseService, ITripTimeService
    {
        /// <summary>
        /// TripTime indexes that are switched together. The last entry is the only one queried to
        /// report their state.
        /// </summary>
        private static readonly string[] s_tripTimesIndex = { "IX_TripHeaderId",
                                                              "IX_StopId_TripHeaderId",
                                                              "IX_PTNetworkId_StopId",
                                                              "IX_PTNetworkId_ArrivalTime_DepartureTime_TripHeaderId",
                                                              "IX_TripHeaderId_StopId_DepartureTime_ArrivalTime_TripTimeId",
                                                              "IX_TripHeaderId_ArrivalTime_DepartureTime" };

        public bool IsTripTimeIndexEnabled(string connectionString)
        {
            var sql = "select sys.indexes.is_disabled from sys.indexes inner join sys.objects on sys.objects.object_id = sys.indexes.object_id\r\n" +
                   $"where sys.objects.name = 'TripTime' and sys.indexes.name = '{s_tripTimesIndex.Last()}';";
            using (ITRACCDbContext db = DbContextFactory.CreateContext(connectionString))
            {
                // FirstOrDefault gives false when no row matches, so a missing index is reported
                // as enabled.
                return !db.Database.SqlQuery<bool>(sql).FirstOrDefault();
            }
        }

        public void DisableTripTimeIndex(string connectionString)
        {
            using (ITRACCDbContext db = DbContextFactory.CreateContext(connectionString))
            {
                db.Database.ExecuteSqlCommand(TripTimeIndexCommand("DISABLE"));
            }
        }

        public void EnableTripTimeIndex(string connectionString)
        {
            using (ITRACCDbContext db = DbContextFactory.CreateContext(connectionString))
            {
                // SQL Server re-enables a disabled index by rebuilding it, so REBUILD is the
                // enable command.
                db.Database.ExecuteSqlCommand(TripTimeIndexCommand("REBUILD"));
            }
        }

        private string TripTimeIndexCommand(string commandType)
        {
            // Builds one batch with a line per index, such as "ALTER INDEX [IX_TripHeaderId] ON
            // [dbo].[TripTime] DISABLE", followed by the other five.
            return s_tripTimesIndex.Aggregate(string.Empty, (current, index) => current + "ALTER INDEX [" + index + "] ON [dbo].[TripTime] " + commandType + "\r\n");
        }

        #region AddOrUpdateTripTimes
        private void InsertListOfTripTimeModels(IEnumerable<TripTimeModel> tripTimeModels)
        {
            using (ITRACCDbContext db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Max reads only saved rows, so pending additions don't raise it. This running
                // count keeps new ids distinct; with a max of 100, three rows get 101, 102 and
                // 103.
                int index = 0;
                foreach (TripTimeModel row in tripTimeModels)
                {
                    int lastId;
                    try
                    {
                        lastId = db.TripTimes.Max(x => x.TripTimeId);
                    }
                    catch (System.Exception)
                    {
                        // If the Max query throws, for example on an empty table, the base becomes
                        // 1 and the first new id is 2.
                        lastId = 1;
                    }

                    TripTime entity = new TripTime();
                    Mapper.Map(row, entity);
                    entity.TripTimeId = lastId + (++index);

                    db.TripTimes.Add(entity);
                }

                // A single save covers all inserted rows.
                db.SaveChanges();
            }
        }

        private void UpdateListOfTripTimeModels(IEnumerable<TripTimeModel> tripTimeModels)
        {
            using (ITRACCDbContext db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                foreach (TripTimeModel tripTimeModel in tripTimeModels)
                {
                    TripTime targetEntity = db.TripTimes
                                .Where(x => x.PTNetworkId == tripTimeModel.PTNetworkId)
                                .Where(x => x.TripTimeId == tripTimeModel.TripTimeId)
                                .First();
                    Mapper.Map<TripTimeModel, TripTime>(tripTimeModel, targetEntity);
                    // Saving after each row means earlier updates stay committed if a later one
                    // fails.
                    db.SaveChanges();
                }
            }
        }

        public void AddOrUpdateTripTimes(IList<TripTimeModel> tripTimeModels)
        {
            // Inserts run before updates. Rows with a negative id match neither filter and are
            // skipped.
            InsertListOfTripTimeModels(tripTimeModels.Where(x => x.TripTimeId == 0).ToList());
            UpdateListOfTripTimeModels(tripTimeModels.Where(x => x.TripTimeId > 0).ToList());
        }
        #endregion

        #region Helper Method
        public short? GetIntFromTimeSpan(TimeSpan? time)
        {
            if (!time.HasValue) return null;
            // Packs hours and minutes as HHMM digits, e.g. 08:05 becomes 805 and 1.01:30 becomes
            // 2530. Seconds are dropped.
            return short.Parse(string.Format("{0:D2}{1:D2}", (int)time.Value.TotalHours, time.Value.Minutes));
        }

        public TimeSpan? GetTimeSpanFromInt(short? time)
        {
            if (!time.HasValue) return null;

            // D4 pads to four digits, so 805 becomes "0805", read as 8 hours and 5 minutes; 2530
            // gives 25 hours 30 minutes.
            var timeString = time.Value.ToString("D4");
            return new TimeSpan(short.Parse(timeString.Substring(0, 2)), short.Parse(timeString.Substring(2)), 0);
        }

        public string GetTimeString(short? time)
        {
            if (!time.HasValue) return string.Empty;

            var timeString = time.Value.ToString("D4");
            // For example, 805 becomes "08:05".
            return timeString.Substring(0, 2) + ":" + timeString.Substring(2);
        }

        #endregion
    }
}
