/*
 * Entity Framework 6 fluent mapping that stores Result in dbo.Result under the composite key
 * (ResultHeaderId, ResultId), so a ResultId only needs to be unique within its header. It also
 * adds three non-unique, non-clustered indexes for lookups by header, origin and destination.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.ComponentModel.DataAnnotations.Schema;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class ResultConfiguration : EntityTypeConfiguration<Result>
    {
        public ResultConfiguration()
        {
            // Table Definition
            ToTable("dbo.Result");

            // Primary key
            HasKey(x => new { x.ResultHeaderId, x.ResultId });
            
            // Indexes
            HasIndex(x => x.ResultHeaderId)
                .IsUnique(false)
                .IsClustered(false);

            HasIndex(x => new { x.ResultHeaderId, x.OriginId, x.TotalJourneyTime, x.TotalJourneyDistance })
                .IsUnique(false)
                .IsClustered(false);

            HasIndex(x => new { x.DestinationHeaderId, x.DestinationId })
                .IsUnique(false)
                .IsClustered(false);

            // Column Order
            Property(x => x.ResultHeaderId).HasColumnOrder(0);
            Property(x => x.ResultId).HasColumnOrder(1);

            // Property configurations
            Property(x => x.OriginXCoord).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            Property(x => x.OriginYCoord).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            // These three columns are Computed: EF leaves them out of inserts and updates and
            // reads them back after saving, so Result.LocationGeometry, built from LocationString,
            // reflects the database's value and not one set in code.
            Property(x => x.LocationString).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            
            // One to Many
            HasMany(e => e.JourneyBreakDowns).WithRequired(e => e.Result).HasForeignKey(x => new { x.ResultHeaderId, x.ResultId });
        }
    }
}
