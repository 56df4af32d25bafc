/*
 * Maps the vwTripHeadersServiceNumber view to an Entity Framework entity pairing a network and
 * trip header with a Number string.
 */
namespace GARLELIO.Services.Data.Entities.Views {
	using System.Data.Entity.ModelConfiguration;

	public class vwTripHeadersServiceNumber
	{
		public int PTNetworkId { get; set; }
		public int TripHeaderId { get; set; }
		public string Number { get; set; }
	}

	public class VwTripHeadersServiceNumberConfiguration : EntityTypeConfiguration<vwTripHeadersServiceNumber>
	{
        public VwTripHeadersServiceNumberConfiguration()
        {
			// EF treats rows sharing both PTNetworkId and TripHeaderId as one entity.
			HasKey(x => new { x.PTNetworkId, x.TripHeaderId});

			Property(x => x.PTNetworkId).HasColumnOrder(0);
			Property(x => x.TripHeaderId).HasColumnOrder(1);
			// The model caps Number at 40 characters.
			Property(x => x.Number).HasMaxLength(40);

			Map(x => { x.ToTable("vwTripHeadersServiceNumber"); });
		}
	}
}
