/*
 * Exercises the timetable services on seeded data: single MassEditingTimeTableView rows made by
 * Row, or full network rows built with NetworkRows. One check applies a five-minute shift the way
 * the editor does and logs it. Another checks how GetCumulativeServices trims a circular trip. The
 * last exports an .xls to the path held in CoreStart.SaveAs and reads it back with NPOI.
 */
using System;
using System.IO;
using System.Linq;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.MassEditingTimetable;
using Core.Contract.Spitfire;
using NPOI.HSSF.UserModel;
using PointMap.Helpers;
using Tests.Data;
using Xunit;
using Views = GARLELIO.Services.Data.Entities.Views;

namespace Tests.Service
{
    /// <summary>
    /// Timetables: a mass-edit time shift of the trips running on the chosen days, with its log, and the Excel export.
    /// </summary>
    public class TimetableTests
    {
        /// <summary>A timetable row of service 1 (route direction 1 outbound, 3 circular).</summary>
        private static Views.MassEditingTimeTableView Row(int trip, int sequence, int stop, short departure, string direction = "O", string monday = "1", string saturday = "0") => new Views.MassEditingTimeTableView
        {
            PTNetworkId = 1, RouteStopId = sequence, TripHeaderId = trip, TripTimeId = trip * 10 + sequence, StopId = stop, StopName = "S" + stop, StopSequence = sequence,
            ServiceId = 1, ServiceNumber = "10 ", Operator = "OP1", RouteHeaderCode = "R1", RouteDirectionId = direction == "C" ? 3 : 1, RouteDirection = direction, VehicleTypeId = 1,
            Monday = monday, Tuesday = "0", Wednesday = "0", Thursday = "0", Friday = "0", Saturday = saturday, Sunday = "0", DepartureTime = departure, ArrivalTime = departure
        };

        /// <summary>
        /// Trip 1 runs on Monday inside 700 to 900. Trip 2 runs only on Saturday and departs at
        /// 905, so it falls outside both the chosen day and the time window.
        /// </summary>
        [Fact]
        public void A_mass_edit_shifts_the_trips_running_on_the_chosen_days_and_logs_each_stop_before_and_after()
        {
            using var project = new TestProject("MassEdit");
            using (var context = project.Context())
            {
                // Trip 1 runs on Mondays, trip 2 on Saturdays only.
                foreach (var row in new[] { Row(1, 2, 2, 715), Row(1, 1, 1, 705), Row(2, 1, 1, 905, monday: "0", saturday: "1") })
                    context.MassEditingTimeTableView.Add(row);
                context.SaveChanges();
            }
            // Times are whole hhmm numbers: 700 to 900 is 07:00 to 09:00, and TimeSaving 5 is the
            // shift in minutes.
            var source = new MassEditingTimeTableOptionSource { PTNetworkId = 1, Monday = true, TimeOfOperationFrom = 700, TimeOfOperationTo = 900, TimeSaving = 5 };
            source.PTVehicleTypes.Add(new SelectionItem<string>("Bus"));
            var logger = AutofacDependencyInjector.ResolveService<ITimeTableLoggerService>();

            // The rows of trip 1 were stored with sequence 2 first, yet they are expected back in
            // sequence order 1, 2.
            var stops = AutofacDependencyInjector.ResolveService<IMassEditingTimeTableService>().GetAllServices(source);
            // The editor's shift: each departure moves on by the offset, the old one kept for the log.
            foreach (var stop in stops)
            {
                // LastDepartureTime must be set before the shift, because the log prints it as the
                // Before Update value: 705 appears as 07:05:00 and the shifted 710 as 07:10:00.
                stop.LastDepartureTime = stop.DepartureTime;
                stop.DepartureTime += source.TimeSaving;
                stop.TimeSaving = source.TimeSaving;
            }
            // The header lines checked below (modes, offset, service) come from the options passed
            // here. The service number "10 " is stored with a trailing space and is logged as
            // '10'.
            logger.LogOperationStarted(source);
            logger.LogChanges(stops);
            var folder = Path.Combine(AutofacDependencyInjector.ResolveService<IGeneralConfigurationService>().ApplicationDataFolder, "Timetable Editor Logs");
            // The log written just now is taken to be the .log file in the folder with the newest
            // write time.
            var log = File.ReadAllLines(new DirectoryInfo(folder).GetFiles("*.log").OrderBy(f => f.LastWriteTimeUtc).Last().FullName);
            logger.DeleteLastFailedLog();

            Assert.Equal(new[] { (1, 1, (short?)710), (1, 2, (short?)720) }, stops.Select(s => (s.TripHeaderId, s.StopSequence.Value, s.DepartureTime)));
            Assert.Contains("Selected PT modes to use:      'Bus'", log);
            Assert.Contains("Selected time offset:          '5 min(s)'", log);
            Assert.Contains("Service:               '10'", log);
            // Each shifted stop gets one tab-separated line with its sequence, its old and new
            // times and the offset.
            Assert.Equal(new[]
            {
                "\t\t\tStop Sequence: '1'\t\tBefore Update: '07:05:00'\t\tAfter Update: '07:10:00'\t\tTime Offset: '5'",
                "\t\t\tStop Sequence: '2'\t\tBefore Update: '07:15:00'\t\tAfter Update: '07:20:00'\t\tTime Offset: '5'",
            }, log.Where(l => l.Contains("Stop Sequence")));
        }

        [Fact]
        public void A_circular_trip_of_the_chosen_service_and_direction_drops_its_doubled_first_and_last_calls()
        {
            using var project = new TestProject("MassEditCircular");
            using (var context = project.Context())
            {
                // Circular trip 3 calls S1 twice at its start (700 at sequence 1, 702 at sequence
                // 2) and twice at its end (720 at sequence 4, 718 at sequence 5). Trip 4 is an
                // outbound trip of the same service.
                foreach (var row in new[] { Row(3, 1, 1, 700, "C"), Row(3, 2, 1, 702, "C"), Row(3, 3, 2, 710, "C"), Row(3, 4, 1, 720, "C"), Row(3, 5, 1, 718, "C"), Row(4, 1, 1, 800) })
                    context.MassEditingTimeTableView.Add(row);
                context.SaveChanges();
            }

            // The last two arguments pick service 1 and route direction 3, so trip 4 (direction 1)
            // drops out. The result is keyed by trip id.
            var trips = AutofacDependencyInjector.ResolveService<IMassEditingTimeTableService>().GetCumulativeServices(new MassEditingTimeTableOptionSource { PTNetworkId = 1, Monday = true }, 1, 3);

            // Of the two S1 calls the earlier stays at the start, the later at the end.
            Assert.Equal(new[] { 3 }, trips.Keys);
            // 702 and 718 are dropped. 718 sits at the last sequence but is earlier than 720, so
            // the end call is chosen by time, not by sequence.
            Assert.Equal(new short?[] { 700, 710, 720 }, trips[3].Select(r => r.DepartureTime));
        }

        [Fact]
        public void The_timetable_export_writes_each_trips_distance_days_and_departures_under_the_route_details()
        {
            // Route 1 calls S1, S2 and S3. Trip 1 runs Mondays only and calls all three stops;
            // trip 2 runs Monday to Friday and skips S2.
            using var project = new TestProject("TimetableExcel");
            int networkId;
            using (var context = project.Context())
                networkId = new NetworkRows(context).Stops("S1", "S2", "S3").Service(1, "10").Route(1, 1, "R1", 1, 1, 2, 3)
                    .Trip(1, 1, "1000000", (1, 705), (2, 715), (3, 725)).Trip(2, 1, "1111100", (1, 805), (3, 825)).Save();
            // The route contract is built by hand with the number and code that the report
            // headings show.
            var route = new RouteHeaderWithServiceContract { PTNetworkId = networkId, RouteHeaderId = 1, ServiceId = 1, ServiceNumber = "10", Code = "R1", ServiceVehicleType = 1 };
            var timetable = AutofacDependencyInjector.ResolveService<ITimeTableService>();
            var stops = AutofacDependencyInjector.ResolveService<IRouteStopsService>().GetStopsByPTNetworkIdAndRouteHeaderId(networkId, 1);
            var trips = timetable.GetTripHeaderModels(route, stops);
            var path = Path.Combine(Path.GetTempPath(), $"timetable-{Guid.NewGuid():N}.xls");

            // The export writes to the path held in CoreStart.SaveAs. The finally block clears it
            // again, so it does not carry over to anything that runs later.
            CoreStart.SaveAs = path;
            try
            {
                // The last argument, 12, appears as the report's Total Vehicle Distance of 12
                // (Km).
                timetable.ExportToExcel(route, trips, stops, false, 12);
                using var file = File.OpenRead(path);
                var sheet = new HSSFWorkbook(file).GetSheet("Timetable Report");
                // This local Row hides the class's Row helper. A missing cell reads as null, while
                // an empty string means the cell exists with no text.
                string[] Row(int index) => Enumerable.Range(0, sheet.GetRow(index).LastCellNum).Select(c => sheet.GetRow(index).GetCell(c)?.StringCellValue).ToArray();

                Assert.Equal(new[] { "Service: 10", "Route: R1", "Operator: OP1", "Travel Model: Bus", "Total Vehicle Distance: 12 (Km)" }, Enumerable.Range(0, 5).Select(r => Row(r)[0]));
                Assert.Equal(new[] { "Total Trip Distance", null, "2 (Km)", "10 (Km)" }, Row(5));
                // Each day string maps one to one: "1000000" becomes "M______" and "1111100"
                // becomes "MTWTF__", with the day's letter where it runs and "_" where it doesn't.
                Assert.Equal(new[] { "Days Of Operation", null, "M______", "MTWTF__" }, Row(8));
                Assert.Equal(new[] { "S1 Road", "Dep", "07:05", "08:05" }, Row(9));
                // Trip 2 has no S2 call, so its cell is present but empty.
                Assert.Equal(new[] { "S2 Road", "Dep", "07:15", "" }, Row(10));
                Assert.Equal(new[] { "S3 Road", "Dep", "07:25", "08:25" }, Row(11));
            }
            finally
            {
                // The file is deleted even when an assert fails, and SaveAs is reset before the
                // delete.
                CoreStart.SaveAs = null;
                File.Delete(path);
            }
        }
    }
}
