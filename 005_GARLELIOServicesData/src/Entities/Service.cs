/*
 * Describes a public transport service within a network and maps it to dbo.Service. The
 * constructor fills in the timestamps and empty collections. The configuration sets a composite
 * network-and-service key and links accessibility bookings and route headers through that same
 * pair. It also caps the lengths of the string columns.
 */
using System;
using System;
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class Service : IDataTableModel
    {
        /// <summary>
        /// When Entity Framework loads a row, it runs this constructor first and then overwrites
        /// these values from the database, so the defaults only last for newly created objects.
        /// </summary>
        public Service()
        {
            // Both dates use local machine time, not UTC.
            ImportedDate = DateTime.Now;
            LastUpdatedDate = DateTime.Now;
            // Empty lists let callers add related items to a new Service without checking for
            // null.
            OperatorAccessibilityBookings = new List<AccessibilityBooking>();
            RouteHeaders = new List<RouteHeader>();           
        }

        public int PTNetworkId { get; set; }
        public int ServiceId { get; set; }
        public string HeadSign { get; set; }
        public string NameOnVehicle { get; set; }
        public string NumberOnVehicle { get; set; }
        public string Route { get; set; }
        public DateTime ImportedDate { get; set; }
        public DateTime? LastUpdatedDate { get; set; }
        public Nullable<int> ServiceAssistanceServiceId { get; set; }
        public Nullable<int> ServiceServiceFacilitySetId { get; set; }

        /// <summary>
        /// Public description of the service
        /// </summary>
        public string Description { get; set; }

        public string VehicleTypeCode { get; set; }
        public string WheelchairAccessible { get; set; }
        public Nullable<int> AccessVehicleEquipmentId { get; set; }
        public Nullable<int> VehiclePassengerInfoEquipmentId { get; set; }
        public Nullable<int> WheelchairVehicleEquipmentId { get; set; }
        public string Number { get; set; }



        public string OperatorId { get; set; }

        /// <summary>
        /// Operator company name
        /// </summary>
        public string OperatorLegalName { get; set; }

        public string Notes { get; set; }
        public int VehicleType { get; set; }
        public bool Suspend { get; set; }
                      


        public virtual PTNetwork PTNetwork { get; set; }

        /// <summary>
        /// Bookings are required children keyed by (PTNetworkId, ServiceId).
        /// </summary>
        public virtual ICollection<AccessibilityBooking> OperatorAccessibilityBookings { get; set; }
        public virtual ICollection<RouteHeader> RouteHeaders { get; set; }
      
    }

    public class ServiceConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Service>
    {
        public ServiceConfiguration()
                        : base()
        {
            // Primary Key          
            this.ToTable("dbo.Service");
            this.HasKey(x => new { x.PTNetworkId, x.ServiceId });
            this.HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);

            this.HasMany(e => e.OperatorAccessibilityBookings)
                    .WithRequired(e => e.Service)
                    .HasForeignKey(e => new { e.PTNetworkId, e.ServiceId });              
            // This link is optional, so a route header may exist without a service.
            this.HasMany(x => x.RouteHeaders)
                    .WithOptional(x => x.Service)
                    .HasForeignKey(x => new { x.PTNetworkId, x.ServiceId });
                      

            // These limits set the column sizes; OperatorId, for example, holds at most 4
            // characters.
            this.Property(x => x.HeadSign).HasMaxLength(40);
            this.Property(x => x.NameOnVehicle).HasMaxLength(100);
            this.Property(x => x.NumberOnVehicle).HasMaxLength(100);
            this.Property(x => x.Route).HasMaxLength(100);            
            this.Property(x => x.Number).HasMaxLength(40);            
            this.Property(x => x.OperatorId).HasMaxLength(4);
            this.Property(x => x.OperatorLegalName).HasMaxLength(500);            
            this.Property(x => x.Notes).HasMaxLength(500);

            // Places the two key columns first in the table, in the same order as the key.
            this.Property(x => x.PTNetworkId).HasColumnOrder(0);
            this.Property(x => x.ServiceId).HasColumnOrder(1);
        }
    }
}
