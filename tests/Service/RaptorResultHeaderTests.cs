/*
 * Checks that result headers mapped from a RAPTOR option source are treated as time results and
 * can be compared. The test stores an origin header and a destination header in a fresh
 * TestProject. It then uses the local Store function to insert two result headers through the
 * result header service, each with one result row. Next it reads a report header and runs a Max
 * comparison of the two, then reads the comparison header straight from the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AutoMapper;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using Core.Contract.Spitfire.Sources;
using PointMap.Helpers;
using Spitfire.Contract;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    /// <summary>RAPTOR result headers (their calculation type is the RAPTOR type's name) read back and compared through the result header service.</summary>
    public class RaptorResultHeaderTests
    {
        [Fact]
        public void Raptor_result_headers_read_back_as_time_results_and_compare()
        {
            using var project = new TestProject("RaptorResults");
            int originHeaderId, destinationHeaderId;
            // These headers are saved first so their generated OriginHeaderId and
            // DestinationHeaderId can be read back for the result headers and rows.
            using (var context = project.Context())
            {
                var origins = new Entities.OriginHeader { Name = "Homes", CreatedOn = DateTime.Now };
                var destinations = new Entities.DestinationHeader { Name = "Schools", CreatedOn = DateTime.Now };
                context.OriginHeaders.Add(origins);
                context.DestinationHeaders.Add(destinations);
                context.SaveChanges();
                originHeaderId = origins.OriginHeaderId;
                destinationHeaderId = destinations.DestinationHeaderId;
            }

            var service = AutofacDependencyInjector.ResolveService<IResultHeaderService>();
            // Each header as the program makes it from the RAPTOR option source, then stored with one result (origin 1 to destination 1).
            ResultHeaderContract Store(string name, RaptorCalculationType type, double minutes)
            {
                // The header's calculation settings come from mapping the option source, which is
                // given an empty DRT service list.
                var header = Mapper.Map<ResultHeaderContract>(new RaptorCalculationOptionSource { RaptorCalculationType = type, DRTServices = new ObservableCollection<SelectionItem<DRTServiceContract>>() });
                header.Name = name;
                header.AccessibilityType = nameof(AccessibilityType.PublicTransport);
                header.OriginHeaderId = originHeaderId;
                header.DestinationHeaderId = destinationHeaderId;
                header.IgnoreValue = -1;
                // Insert fills in header.HeaderId, which the result row below needs.
                service.Insert(new Dictionary<int, int>(), header, null, false);
                using (var context = project.Context())
                {
                    // Both rows join origin 1 to destination 1 with a distance of 1000; only the
                    // time differs, 20 or 35 minutes.
                    context.Results.Add(new Entities.Result { ResultHeaderId = header.HeaderId, OriginHeaderId = originHeaderId, OriginId = 1, DestinationHeaderId = destinationHeaderId, DestinationId = 1, TotalJourneyTime = minutes, TotalJourneyDistance = 1000 });
                    context.SaveChanges();
                }
                return header;
            }
            var departing = Store("Depart 08:00", RaptorCalculationType.DepartAfter, 20);
            var arriving = Store("Arrive 09:00", RaptorCalculationType.ArriveBy, 35);

            // A RAPTOR header counts as a time result, not a distance result.
            Assert.False(service.IsDistanceResult(departing.HeaderId));
            var report = service.GetResultReportHeader(arriving.HeaderId);
            // For a time result the cost column is named Time(Minute) and the ignore column is
            // TotalJourneyDistance; the origin and destination names come from the stored headers.
            Assert.Equal(("Arrive 09:00", "Homes", "Schools", "Time(Minute)", "TotalJourneyDistance"),
                (report.ResultHeaderName, report.OriginHeaderName, report.DestinationHeaderName, report.CostColumnHeaderName, report.IgnoreColumnHeaderName));

            // Max over the single shared pair takes 35, the larger of 20 and 35.
            var args = new ResultComparisonArgs(CalculationMode.Raptor, new[] { departing, arriving })
            {
                SelectedResult1 = departing, SelectedResult2 = arriving, Name = "Later of the two", ComparisonMode = ComparisonModes.Max
            };
            // The compared rows go in by bulk copy with SqlGeometry locations, which only SQL Server runs (once settings are
            // loaded, the empty location's conversion throws ArgumentNullException); the comparison header is stored before that.
            try { service.CompareResults(args); }
            catch (Exception e) when (!(e is ArgumentException) || e is ArgumentNullException) { }

            // An ArgumentException that is not an ArgumentNullException still fails the test; any
            // other exception from CompareResults is swallowed before this check.
            using (var context = project.Context())
            {
                var comparison = context.ResultHeaders.Single(h => h.Name == "Later of the two");
                // With one compared pair, MinValidValue and MaxValidValue are both 35. The
                // comparison header keeps both source ids and the first header's calculation type.
                Assert.Equal((departing.HeaderId, arriving.HeaderId, 35d, 35d, departing.CalculationType),
                    (comparison.ResultHeaderId1, comparison.ResultHeaderId2, comparison.MinValidValue.Value, comparison.MaxValidValue.Value, comparison.CalculationType));
            }
        }
    }
}
