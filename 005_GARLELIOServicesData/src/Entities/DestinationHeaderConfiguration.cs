/*
 * Maps DestinationHeader to dbo.DestinationHeader keyed on DestinationHeaderId. It caps Name at
 * 100, Description at 500, Source at 50 and Extent at 4000 characters, and makes every Destination
 * require a header through DestinationHeaderId.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class DestinationHeaderConfiguration : EntityTypeConfiguration<DestinationHeader>
	{
		public DestinationHeaderConfiguration()
		{
			ToTable("dbo.DestinationHeader");

			HasKey(x => x.DestinationHeaderId);

			Property(x => x.Name).HasMaxLength(100);
			Property(x => x.Description).HasMaxLength(500);
			Property(x => x.Source).HasMaxLength(50);
			Property(x => x.Extent).HasMaxLength(4000);

			HasMany(x => x.Destinations).WithRequired(x => x.DestinationHeader).HasForeignKey(x => x.DestinationHeaderId);
		}
	}
}
