/*
 * Maps FareCombination to dbo.FareCombination keyed by network and combination id. Each of the
 * three non-unique indexes leads with PTNetworkId and adds the end stop, start stop or user ticket
 * id, serving lookups by those within one network.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
  public class FareCombinationConfiguration : EntityTypeConfiguration<FareCombination>
  {
    public FareCombinationConfiguration()
    {
      this.ToTable("dbo.FareCombination");
      this.HasKey(x => new { x.PTNetworkId, x.FareCombinationId });
      this.HasIndex(x => new { x.PTNetworkId, x.EndStopId }).IsUnique(false).IsClustered(false);
      this.HasIndex(x => new { x.PTNetworkId, x.StartStopId }).IsUnique(false).IsClustered(false);
      this.HasIndex(x => new { x.PTNetworkId, x.UserTicketId }).IsUnique(false).IsClustered(false);
      this.Property(x => x.PTNetworkId).HasColumnOrder(0);
      this.Property(x => x.FareCombinationId).HasColumnOrder(1);
    }
  }
}
