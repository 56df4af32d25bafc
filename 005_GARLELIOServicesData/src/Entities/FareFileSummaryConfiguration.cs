/*
 * Maps FareFileSummary to dbo.FareFileSummary with a network-and-summary key and optional
 * one-to-many links to passes and user tickets.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
  public class FareFileSummaryConfiguration : EntityTypeConfiguration<FareFileSummary>
  {
    public FareFileSummaryConfiguration()
    {
      this.ToTable("dbo.FareFileSummary");
      this.HasKey(x => new { x.PTNetworkId, x.FileSummaryId });

      this.HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
      this.Property(x => x.PTNetworkId).HasColumnOrder(0);
      this.Property(x => x.FileSummaryId).HasColumnOrder(1);
      // PTNetworkId serves in both keys, and a pass whose FileSummaryId is null belongs to no
      // summary.
      this.HasMany(e => e.FarePasses).WithOptional(e => e.FareFileSummary).HasForeignKey(e => new { e.PTNetworkId, e.FileSummaryId });
      this.HasMany(e => e.FareUserTickets).WithOptional(e => e.FareFileSummary).HasForeignKey(e => new { e.PTNetworkId, e.FileSummaryId });
    }
  }
}
