/*
 * Checks HansenIntegrationService's scoring. Each journey scores its destination's Hansen weight
 * times e raised to minus beta times the journey time. SaveCsv then writes the scored pairs per
 * origin, with the origin's total in the final column of its last row. Three journeys from two
 * origins are scored, then the CSV is read back.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Contract;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Hansen;
using Core.Service.Exporters;
using Core.Service.Spitfire;
using Xunit;

namespace Tests.Service
{
    public class HansenTests
    {
        private static ResultReportContract Pair(int origin, int destination, double minutes) => new ResultReportContract
        {
            OriginId = origin, OriginName = $"O{origin}", OriginXCoord = 1, OriginYCoord = 2,
            DestinationId = destination, DestinationName = $"D{destination}", DestinationXCoord = 3, DestinationYCoord = 4,
            TotalJourneyTime = minutes
        };

        [Fact]
        public void Scores_decay_with_journey_time_and_each_origin_total_closes_its_rows_in_the_csv()
        {
            var service = new HansenIntegrationService(new FileWriterService(), null);
            var destinations = new[] { new DestinationContract { DestinationId = 1, HansenWeight = 100 }, new DestinationContract { DestinationId = 2 } };
            var path = Path.Combine(Path.GetTempPath(), $"hansen-{Guid.NewGuid():N}.csv");

            // With beta 0.1, origin 7 reaching destination 1 in 10 minutes scores 100 × e^−1 ≈
            // 36.788. Destination 2 has no weight, so it scores 0 even at 5 minutes. Origin 8
            // reaches destination 1 in 0 minutes and keeps the full 100.
            var results = service.CalculateHansen(new[] { Pair(7, 2, 5), Pair(7, 1, 10), Pair(8, 1, 0) }, destinations, 0.1).ToList();
            service.SaveCsv(results, new HansenReportArgs(new HansenCalculationSettings()) { CsvOutputPath = path }, CancellationToken.None);
            // Every line up to and including the OriginId header is skipped, so only data rows are
            // counted.
            var rows = File.ReadAllLines(path).SkipWhile(l => !l.StartsWith("OriginId")).Skip(1).ToList();

            Assert.Equal(100 * Math.Exp(-1), results[1].HansenScore, 9);
            Assert.Equal(0, results[0].HansenScore);
            Assert.Equal(100, results[2].HansenScore, 9);
            Assert.Equal(3, rows.Count);
            Assert.StartsWith("7, O7, 1, 2, 1, D1, 3, 4, 100, 10, 36.788", rows[0]);
            // Origin 7's last row closes with its total, 36.788 + 0.
            Assert.EndsWith("D2, 3, 4, 0, 5, 0, 36.788", rows[1]);
            Assert.EndsWith("100, 0, 100, 100", rows[2]);
        }
    }
}
