/*
 * Checks that a JourneyBreakDowns sample survives a round trip through the DataTable that
 * TablesReference builds for it, and that AddRow honours a cancellation token. The table is made
 * first, a row is built from the sample and added, and the rows are then read back as entities.
 */
using System;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using Xunit;

namespace Tests.Data
{
    public class TablesReferenceTests
    {
        [Fact]
        public void JourneyBreakDowns_row_round_trips_through_its_table()
        {
            var table = TablesReference.JourneyBreakDownsTable();
            var sample = TablesReference.TestData.GetSampleJourneyBreakDowns();

            table.Rows.Add(TablesReference.AddRow(table, sample));
            var back = table.AsList<JourneyBreakDowns>().Single();

            // Result and JourneyTypeEnum must not become columns; JourneyType round trips as the
            // plain int checked below.
            Assert.DoesNotContain("Result", table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.DoesNotContain("JourneyTypeEnum", table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { 1, 2, 3, 5 }, new[] { back.JourneyBreakDownId, back.ResultHeaderId, back.ResultId, back.JourneyType });
            Assert.Equal(4, back.JourneyTime);
        }

        [Fact]
        public void AddRow_stops_when_cancelled()
        {
            var table = TablesReference.JourneyBreakDownsTable();
            // Constructing the token with true makes it cancelled from the start, so AddRow must
            // throw and the table must stay without rows.
            var cancelled = new CancellationToken(true);

            Assert.Throws<OperationCanceledException>(() =>
                TablesReference.AddRow(table, TablesReference.TestData.GetSampleJourneyBreakDowns(), cancelled));
            Assert.Empty(table.Rows);
        }
    }
}
