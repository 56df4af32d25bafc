/*
 * Maps JourneyBreakDowns to dbo.JourneyBreakDowns keyed on JourneyBreakDownId, with a non-unique,
 * non-clustered index on (ResultHeaderId, ResultId) for fetching all breakdowns of one result.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data
{
    /// <summary>
    ///  Entity Configuration Class: JourneyBreakDownsConfiguration
    /// </summary>
    public class JourneyBreakDownsConfiguration : EntityTypeConfiguration<JourneyBreakDowns>
    {
        public JourneyBreakDownsConfiguration()
        {
            ToTable("dbo.JourneyBreakDowns");

            HasKey(x => x.JourneyBreakDownId);

            HasIndex(x => new { x.ResultHeaderId, x.ResultId }).IsUnique(false).IsClustered(false);
        }
    }
}
