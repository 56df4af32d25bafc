/*
 * Maps FarePass to dbo.FarePass keyed by network and pass id. Non-unique indexes pair PTNetworkId
 * with the route header id and with the file summary id, the second matching the foreign key from
 * FareFileSummaryConfiguration.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
  public class FarePassConfiguration : EntityTypeConfiguration<FarePass>
  {
    public FarePassConfiguration()
    {
      this.ToTable("dbo.FarePass");
      this.HasKey(x => new { x.PTNetworkId, x.FaresPassId });

      this.HasIndex(x => new { x.PTNetworkId, x.RouteHeaderId }).IsUnique(false).IsClustered(false);
      this.HasIndex(x => new { x.PTNetworkId, x.FileSummaryId }).IsUnique(false).IsClustered(false);
      this.Property(x => x.PTNetworkId).HasColumnOrder(0);
      this.Property(x => x.FaresPassId).HasColumnOrder(1);
    }
  }
}
