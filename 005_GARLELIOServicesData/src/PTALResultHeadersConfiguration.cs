/*
 * Maps PTALResultHeaders to dbo.PTALResultHeaders keyed on PTALResultHeaderId. It indexes each of
 * its three foreign key columns, limits its text columns, and makes each header the required
 * parent of its PTALResults rows.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data
{
    /// <summary>
    /// Entity Configruation Class for New Section Property
    /// </summary>
    public class PTALResultHeadersConfiguration : EntityTypeConfiguration<PTALResultHeaders>
    {
        public PTALResultHeadersConfiguration()
        {
            ToTable("dbo.PTALResultHeaders");
            HasKey(x => x.PTALResultHeaderId);
            HasIndex(x => x.RoadNetworkId).IsUnique(false).IsClustered(false);
            HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
            HasIndex(x => x.OriginHeaderId).IsUnique(false).IsClustered(false);
            // Name is limited to 50 characters, half the 100 allowed for OriginHeader names.
            Property(x => x.Name).HasMaxLength(50);
            Property(x => x.Description).HasMaxLength(500);
            Property(x => x.VehicleDistanceCatchment).HasMaxLength(200);
            Property(x => x.VehicleTimeReliability).HasMaxLength(200);
            Property(x => x.Extent).HasMaxLength(200);
            // Each PTALResults row has to point at an existing header through PTALResultHeaderId.
            HasMany(x => x.PTALResults).WithRequired(x => x.PTALResultHeaders).HasForeignKey(x => x.PTALResultHeaderId);
        }
    }
}
