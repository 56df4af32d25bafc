/*
 * Records a Frequency for a trip under a result header, mapped to dbo.ServiceUsages with a
 * single-column key. The link to a trip header is the nullable pair TripHeader_PTNetworkId and
 * TripHeader_TripHeaderId, which TripHeaderConfiguration sets as the foreign key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARLELIO.Services.Data.Entities
{
    public class ServiceUsages : GARLELIO.Services.Data.Contract.IDataTableModel
    {
        //PK
        public int ServiceUsageId { get; set; }

        //FK
        public int ResultHeaderId { get; set; }

        /// <summary>
        /// This column is not part of the TripHeader relationship, so its value can differ from the
        /// pair below.
        /// </summary>
        public int TripHeaderId { get; set; }

        public int Frequency { get; set; }
        //FK
        public int? TripHeader_PTNetworkId { get; set; }
        /// <summary>
        /// Both halves are nullable, so a usage row can exist with no trip header. The index below
        /// covers this pair in the same order.
        /// </summary>
        public int? TripHeader_TripHeaderId { get; set; }


        //ROUTING
        public virtual ResultHeader ResultHeader { get; set; }

        public virtual TripHeader TripHeader { get; set; }
    }

    public class ServiceUsagesConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<ServiceUsages>
    {

        public ServiceUsagesConfiguration()
        {
            ToTable("dbo.ServiceUsages");
            HasKey(x => x.ServiceUsageId);

           
           
            //Indexes
            HasIndex(x => new { x.TripHeader_PTNetworkId, x.TripHeader_TripHeaderId }).IsUnique(false).IsClustered(false);
            // Speeds up reading every usage of one result header.
            HasIndex(x => x.ResultHeaderId).IsUnique(false).IsClustered(false);
        }
    }
}
