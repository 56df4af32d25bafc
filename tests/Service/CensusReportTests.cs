/*
 * Seeds journey times from five origins to two destinations, then runs the census service's
 * demographic report and its contour over six census origins, one of them a dummy for an area with
 * no origin. The report is written to a temporary HTML file, whose table rows are pulled out with
 * regular expressions and compared cell by cell. The contour points are turned into CSV. Origins
 * builds new origin objects on each call, so the report and the contour each start from their own
 * set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.Demographic;
using Core.Contract.Spitfire.ObservableObjects;
using GARLELIO.Services.Data.Contract.Entities;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    public class CensusReportTests
    {
        /// <summary>
        /// Each origin carries one census field, Field1, labelled Population; TotalCost starts at
        /// -1, the same as the ignore value used below.
        /// </summary>
        private static CensusOriginContract Origin(int id, double x, double y, int censusId, double population, bool isDummy = false) => new CensusOriginContract
        {
            OriginId = id, XCoord = x, YCoord = y, CensusId = censusId, IsDummy = isDummy, WeightFactor = 1, TotalCost = -1,
            Fields = { ["Field1"] = new Pair<string, double>("Population", population) }
        };

        [Fact]
        public void Census_values_are_summed_per_time_band_and_the_contour_points_per_destination_go_to_csv()
        {
            using var project = new TestProject("Census");
            // Minutes from origins 1-4 to destinations 1 and 2; origin 5 has no time (not reached).
            var times = new Dictionary<(int origin, int destination), double?>
            {
                // A null time leaves origin 5 unreached, so its 50 lands in the Not reached row.
                [(1, 1)] = 2, [(2, 1)] = 4, [(3, 1)] = 6, [(4, 1)] = 12, [(5, 1)] = null,
                [(1, 2)] = 7, [(2, 2)] = 9, [(3, 2)] = 8, [(4, 2)] = 20,
            };
            int resultHeaderId;
            using (var context = project.Context())
            {
                var header = new Entities.ResultHeader { Name = "Bus", IgnoreValue = -1, CreatedOn = DateTime.Now, Status = RowStatus.Active };
                context.ResultHeaders.Add(header);
                context.SaveChanges();
                resultHeaderId = header.ResultHeaderId;
                var id = 1;
                // ResultId counts up from 1 across all pairs, so each result row gets its own id.
                foreach (var pair in times)
                    context.Results.Add(new Entities.Result { ResultHeaderId = resultHeaderId, ResultId = id++, OriginHeaderId = 1, OriginId = pair.Key.origin, DestinationHeaderId = 1, DestinationId = pair.Key.destination, TotalJourneyTime = pair.Value });
                context.SaveChanges();
            }

            // The origins as the census areas give them out: the dummy origin stands in for area 4, which has none.
            Dictionary<int?, CensusOriginContract> Origins() => new[]
            {
                Origin(1, 0, 0, 1, 10), Origin(2, 100, 0, 1, 20), Origin(3, 0, 100, 2, 30), Origin(4, 100, 100, 2, 40), Origin(5, 1000, 1000, 3, 50),
                Origin(int.MaxValue, 50, 50, 4, 5, isDummy: true)
            }.ToDictionary(o => (int?)o.OriginId);
            var census = AutofacDependencyInjector.ResolveService<ICensusService>();
            var path = Path.Combine(Path.GetTempPath(), $"census-{Guid.NewGuid():N}.html");
            try
            {
                var args = new DemographicReportArgs(new[] { new CensusFieldInfo("Population", "Field1", 1) }, new ResultHeaderContract { HeaderId = resultHeaderId, DestinationHeaderId = 1, IgnoreValue = -1, Name = "Bus" })
                {
                    Filename = path, OpenReport = false, CalculationMode = CalculationMode.Crow,
                    DemographicReportTimeArgses = new ObservableCollection<DemographicReportTimeArgs> { new DemographicReportTimeArgs { FromTime = 0, ToTime = 5 }, new DemographicReportTimeArgs { FromTime = 5, ToTime = 10 } }
                };
                args.CensusFieldNames.Single().IsSelected = true;
                // Each origin takes its nearest destination; the dummy takes the mean of its four nearest origins (6).
                census.GenerateReport(Origins(), args);
                // Each table row becomes its cells joined with |, so a row without cells gives the
                // empty string that is the sixth expected entry.
                var rows = Regex.Matches(File.ReadAllText(path), "<tr>(.*?)</tr>").Cast<Match>()
                    .Select(m => string.Join("|", Regex.Matches(m.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>().Select(c => c.Groups[1].Value))).ToList();
                // The nearest times are 2, 4, 6 and 12, and 6 for the dummy. So 0-5 holds origins
                // 1 and 2 (10+20=30) and 5-10 holds origin 3 and the dummy (30+5=35). Origin 4, at
                // 12, is in no band but still counts in the 155 total (10+20+30+40+50+5). Per area
                // only times within 10 count, so area 2 gets 30, not 70.
                Assert.Equal(new[]
                {
                    "Time band|Population", "0 - 5|30", "5 - 10|35", "Not reached|50", "Total|155", "",
                    "Census area (reached within 10)|Population", "1|30", "2|30", "3|0", "4|5"
                }, rows);
            }
            finally
            {
                File.Delete(path);
            }

            // Within 8 minutes: destination 1 is reached from origins 1-3 and the dummy (6); for destination 2 the dummy's mean is 11.
            var points = census.CreateContour(new CensusCreateContourArgs { OriginWithCensusInfo = Origins(), Catchment = 8, ResultHeaderId = resultHeaderId, DestinationHeaderId = 1, IgnoreValue = -1, MaxDummyDistance = 1000 });
            var csv = census.ContourPointsByDestinationAsCSV(new ContourPointsByDestinationAsCSVArgs { Points = points }).ToString();
            // Catchment 8 keeps times up to and including 8: destination 2 keeps origin 1 (7) and
            // origin 3 (8) but drops origin 2 (9), origin 4 (20) and its dummy, whose mean is
            // (7+9+8+20)/4 = 11.
            Assert.Equal("DestinationId,XCoord,YCoord,Value|1,0,0,2|1,100,0,4|1,0,100,6|1,50,50,6|2,0,0,7|2,0,100,8|", csv.Replace(Environment.NewLine, "|"));
        }
    }
}
