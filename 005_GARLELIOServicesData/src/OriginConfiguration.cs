/*
 * Maps Origin to dbo.Origin with a composite key of header id and origin id, placed first in
 * column order, plus a non-unique index on OriginHeaderId.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data
{
    /// <summary>
    ///  Entity Configuration Class: OriginConfiguration
    /// </summary>
    public class OriginConfiguration : EntityTypeConfiguration<Origin>
    {
        public OriginConfiguration()
        {
            ToTable("dbo.Origin");

            HasKey(x => new { x.OriginHeaderId, x.OriginId });

            HasIndex(x => x.OriginHeaderId).IsUnique(false).IsClustered(false);

            Property(x => x.OriginHeaderId).HasColumnOrder(0);

            Property(x => x.OriginId).HasColumnOrder(1);

            Property(x => x.Name).HasMaxLength(256);

            // Computed columns are left out of inserts and updates and read back after each save,
            // so values set on these properties in code are not written; the private setter on
            // LocationString is enough for EF to fill it.
            Property(x => x.XCoord).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            Property(x => x.YCoord).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            Property(x => x.LocationString).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);

        }
    }
}
