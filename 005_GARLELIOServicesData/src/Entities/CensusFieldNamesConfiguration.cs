/*
 * Maps CensusFieldNames to dbo.CensusFieldNames, keyed on CensusFieldNamesNameId, with a
 * non-unique, non-clustered index on CensusHeaderId.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class CensusFieldNamesConfiguration :
		EntityTypeConfiguration<CensusFieldNames>
	{
		public CensusFieldNamesConfiguration()
		{
			ToTable("dbo.CensusFieldNames");

			HasKey(x => x.CensusFieldNamesNameId);
			HasIndex(x => x.CensusHeaderId).IsUnique(false).IsClustered(false);
		}
	}
}
