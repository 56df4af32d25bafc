using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities.Views
{
	/// <summary>
	/// Reduced stop data from a view, giving only the network, the stop id and the code.
	/// </summary>
	public class vwLimitedStopInfo
	{
		/// <summary>
		/// Id of the PTNetwork
		/// </summary>
		public int PTNetworkId { get; set; }

		/// <summary>
		/// ID of the current stop
		/// </summary>
		public int StopId { get; set; }

		/// <summary>
		/// Code of the current stop
		/// </summary>
		public string Code { get; set; }
	}

	public class VwLimitedStopInfoConfiguration : EntityTypeConfiguration<vwLimitedStopInfo>
	{
		public VwLimitedStopInfoConfiguration()
		{
			// The view gives no key, so network and stop id together serve as the entity key.
			HasKey(x => new { x.PTNetworkId ,x.StopId });
			Property(x => x.PTNetworkId).HasColumnOrder(0);
			Property(x => x.StopId).HasColumnOrder(1);
			// Codes longer than 30 characters fail validation.
			Property(x => x.Code).HasMaxLength(30);
			// The table name has no schema, so the default schema applies.
			Map(x => { x.ToTable("vwLimitedStopInfo"); });
		}
	}
}
