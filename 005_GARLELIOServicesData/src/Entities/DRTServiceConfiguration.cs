/*
 * Maps DRTService to dbo.DRTService keyed by network and service id, indexes the network id alone,
 * and caps Number, OperatorId and OperatorLegalName at 40, 4 and 200 characters.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
  public class DRTServiceConfiguration : EntityTypeConfiguration<DRTService>
  {
    public DRTServiceConfiguration()
    {
      this.ToTable("dbo.DRTService");
      this.HasKey(x => new { x.PTNetworkId, x.ServiceId });
      this.HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
      this.Property(x => x.PTNetworkId).HasColumnOrder(0);
      this.Property(x => x.ServiceId).HasColumnOrder(1);
      this.Property(x => x.Number).HasMaxLength(40);
      this.Property(x => x.OperatorId).HasMaxLength(4);
      this.Property(x => x.OperatorLegalName).HasMaxLength(200);
    }
  }
}
