/*
 * Defines an Entity Framework 6 entity that keeps the facilities of one service as free-form
 * strings, and its fluent mapping to dbo.ServiceServiceFacilitySet. The key is the pair of set id
 * and network id, so the same set id can repeat in different networks. The network id is also
 * indexed for lookups per network.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARLELIO.Services.Data.Entities
{
    public class ServiceServiceFacilitySet : GARLELIO.Services.Data.Contract.IDataTableModel
    {
        //PK
        public int ServiceServiceFacilitySetId { get; set; }

        //FK
        public int PTNetworkId { get; set; }
        /// <summary>
        /// ServiceId has no navigation property next to it, so it is stored as a plain integer
        /// column.
        /// </summary>
        public int ServiceId { get; set; }
         
        /// <summary>
        /// None of these lists has a length limit in the mapping, so EF6 maps each one to
        /// nvarchar(max).
        /// </summary>
        public string CateringFacilityList { get; set; }
        public string FareClasses { get; set; }
        public string NuisanceFacilityList { get; set; }
        public string PassengerCommsFacilityList { get; set; }
        public string SanitaryFacilityList { get; set; }
        public string AccommodationFacilityList { get; set; }
        public string LuggageCarriageFacilityList { get; set; }
        public string ReservationFacilityList { get; set; }

        //ROUTING
        public virtual PTNetwork PTNetwork { get; set; }
    }

    public class ServiceServiceFacilitySetConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<ServiceServiceFacilitySet>
    {

        public ServiceServiceFacilitySetConfiguration()
        {
            ToTable("dbo.ServiceServiceFacilitySet");
            HasKey(x => new { x.ServiceServiceFacilitySetId, x.PTNetworkId });
            // Indexes
            HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
            // Column order fixes the order of the composite key, and DbSet.Find expects its values
            // in that order: set id first, then network id.
            Property(x => x.ServiceServiceFacilitySetId).HasColumnOrder(0);
            Property(x => x.PTNetworkId).HasColumnOrder(1);
        }
    }
}
