/*
 * Maps CensusHeaders to dbo.CensusHeaders and sets up both one-to-many links. Each Census row and
 * each CensusFieldNames row requires a header, found through its CensusHeaderId.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class CensusHeadersConfiguration :
		EntityTypeConfiguration<CensusHeaders>
	{
		public CensusHeadersConfiguration()
		{
			ToTable("dbo.CensusHeaders");

			HasKey(x => x.CensusHeaderId);
			HasMany(x => x.Censuses).WithRequired(x => x.CensusHeaders).HasForeignKey(x => x.CensusHeaderId);
			HasMany(x => x.CensusFieldNames).WithRequired(x =>
				x.CensusHeaders).HasForeignKey(x => x.CensusHeaderId);
		}
	}
}
