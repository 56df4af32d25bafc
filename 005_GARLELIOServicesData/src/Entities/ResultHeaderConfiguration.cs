/*
 * Entity Framework 6 fluent mapping for ResultHeader into dbo.ResultHeader. It caps the lengths of
 * its string columns and makes the header the required parent of its Result and ServiceUsages rows
 * through ResultHeaderId.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Conventions;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class ResultHeaderConfiguration : EntityTypeConfiguration<ResultHeader>
    {
        public ResultHeaderConfiguration()
        {
            // Table Definition
            ToTable("dbo.ResultHeader");

            // Constraints
            Property(x => x.Extent).HasMaxLength(4000);
            Property(x => x.Name).HasMaxLength(100);
            Property(x => x.Description).HasMaxLength(500);
            Property(x => x.CalculationMode).HasMaxLength(50);
            Property(x => x.AccessibilityType).HasMaxLength(20);
            Property(x => x.SpeedColumn).HasMaxLength(30);
            Property(x => x.SelectedPTVehicleTypes).HasMaxLength(150);
            Property(x => x.SelectedDRTServices).HasMaxLength(150);
            Property(x => x.WorkingPeriodWeekDay).HasMaxLength(10);
            Property(x => x.Direction).HasMaxLength(10);
            Property(x => x.CalculationType).HasMaxLength(20);

            // Relation One to Many
            HasMany(x => x.Results).WithRequired(x => x.ResultHeader).HasForeignKey(x => x.ResultHeaderId);
            // Result also uses ResultHeaderId as the first part of its primary key, so a result
            // cannot move to another header without becoming a different row.
            HasMany(x => x.ServiceUsageCounts).WithRequired(x => x.ResultHeader).HasForeignKey(x => x.ResultHeaderId);
        }
    }
}
