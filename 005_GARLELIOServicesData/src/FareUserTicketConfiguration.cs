/*
 * Maps FareUserTicket to dbo.FareUserTicket with a composite key of network and ticket id, two
 * non-unique lookup indexes, and a required one-to-many link to FareCombination.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data
{
    public class FareUserTicketConfiguration : EntityTypeConfiguration<FareUserTicket>
    {
        public FareUserTicketConfiguration()
        {
            ToTable("dbo.FareUserTicket");
             HasKey(x =>
                new
                {
                    x.PTNetworkId,
                    x.UserTicketId
                });

            // Both indexes lead with PTNetworkId, which serves queries that filter by network and
            // then by file summary or route header.
            HasIndex(x =>
                new
                {
                    x.PTNetworkId,
                    x.FileSummaryId
                }).IsUnique(false).IsClustered(false);


            HasIndex(x =>
                new
                {
                    x.PTNetworkId,
                    x.RouteHeaderId
                }).IsUnique(false).IsClustered(false);

            Property(x => x.PTNetworkId).HasColumnOrder(0);
            Property(x => x.UserTicketId).HasColumnOrder(1);

            // The foreign key pair matches this key column for column, so every combination has to
            // reference an existing ticket in the same network.
            HasMany(e => e.FareCombinations)
                .WithRequired(e => e.FareUserTicket)
                .HasForeignKey(e => new { e.PTNetworkId, e.UserTicketId });
        }
    }
}
