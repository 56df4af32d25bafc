/*
 * Maps Census to dbo.Census with CensusId as the single key and a non-unique index on
 * CensusHeaderId. LocationString is marked as database-computed, so it is read back but never sent
 * on insert or update.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARLELIO.Services.Data.Entities
{
	public class CensusConfiguration : EntityTypeConfiguration<Census>
	{
		public CensusConfiguration()
		{
			ToTable("dbo.Census");

			HasKey(x => x.CensusId);
			HasIndex(x => x.CensusHeaderId).IsUnique(false).IsClustered(false);
			Property(x => x.LocationString).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
		}
	}
}
