/*
 * Maps PTALResults to dbo.PTALResults; the (PTALResultHeaderId, OriginId) key allows one index
 * value per origin per run, and the extra index on PTALResultHeaderId serves per-run lookups.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data
{
    /// <summary>
    ///  Entity Configuration Class: PTALResultsConfiguration
    /// </summary>
    public class PTALResultsConfiguration : EntityTypeConfiguration<PTALResults>
    {
        public PTALResultsConfiguration()
        {
            ToTable("dbo.PTALResults");

            HasKey(x => new { x.PTALResultHeaderId, x.OriginId });

            HasIndex(x => x.PTALResultHeaderId).IsUnique(false).IsClustered(false);
        }
    }
}
