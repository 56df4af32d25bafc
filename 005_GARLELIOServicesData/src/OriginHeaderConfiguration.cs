/*
 * Maps OriginHeader to dbo.OriginHeader, caps its text columns, and makes it the required parent
 * of both Origin and PTALResultHeaders through OriginHeaderId.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.Data
{
    /// <summary>
    ///  Entity Configuration Class: OriginHeaderConfiguration
    /// </summary>
    public class OriginHeaderConfiguration : EntityTypeConfiguration<OriginHeader>
    {
        public OriginHeaderConfiguration()
        {
            ToTable("dbo.OriginHeader");
            HasKey(x => x.OriginHeaderId);
            Property(x => x.Name).HasMaxLength(100);
            Property(x => x.Description).HasMaxLength(500);
            Property(x => x.Source).HasMaxLength(50);
            // Extent allows up to 4000 characters here, far more than the 200 that
            // PTALResultHeadersConfiguration allows for its own Extent.
            Property(x => x.Extent).HasMaxLength(4000);
            HasMany(x => x.Origins).WithRequired(x => x.OriginHeader).HasForeignKey(x => x.OriginHeaderId);
            HasMany(x => x.PTALResultHeaders).WithRequired(x => x.OriginHeader).HasForeignKey(x => x.OriginHeaderId);

        }
    }
}
