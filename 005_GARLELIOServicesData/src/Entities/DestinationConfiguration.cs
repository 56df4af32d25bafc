/*
 * Maps Destination to dbo.Destination with a composite key of DestinationHeaderId then
 * DestinationId and a non-unique index on the header id. It also sets length limits on the text
 * columns and marks the coordinate and location text columns as computed.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARLELIO.Services.Data.Entities
{
	public class DestinationConfiguration : EntityTypeConfiguration<Destination>
	{
		public DestinationConfiguration()
		{
			ToTable("dbo.Destination");

			HasKey(x => new { x.DestinationHeaderId, x.DestinationId });
			HasIndex(x => x.DestinationHeaderId).IsUnique(false).IsClustered(false);

			Property(x => x.DestinationHeaderId).HasColumnOrder(0);
			Property(x => x.DestinationId).HasColumnOrder(1);
			Property(x => x.Description).HasMaxLength(500);
			Property(x => x.Name).HasMaxLength(100);
			Property(x => x.Str1).HasMaxLength(500);
			Property(x => x.Str2).HasMaxLength(500);
			Property(x => x.Str3).HasMaxLength(500);
			// Computed columns are read back after saves and never written, so setting XCoord or
			// YCoord in code does not change the stored row.
			Property(x => x.XCoord).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
			Property(x => x.YCoord).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
			Property(x => x.LocationString).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
		}
	}
}
