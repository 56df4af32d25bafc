/*
 * Maps VwResultReport onto dbo.vwResultReport.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class VwResultReportConfiguration : EntityTypeConfiguration<VwResultReport>
{
	public VwResultReportConfiguration()
	{
		ToTable("dbo.vwResultReport");
		// The composite key lets Entity Framework track view rows; ResultId is unique only within
		// its ResultHeaderId.
		HasKey(x => new { x.ResultHeaderId, x.ResultId });
		Property(x => x.ResultHeaderId).HasColumnOrder(0);
		Property(x => x.ResultId).HasColumnOrder(1);
		// Length limits match the string columns of the view.
		Property(x => x.OriginName).HasMaxLength(100);
		Property(x => x.DestinationName).HasMaxLength(100);
		Property(x => x.DestinationDescription).HasMaxLength(500);
	}
}
}
