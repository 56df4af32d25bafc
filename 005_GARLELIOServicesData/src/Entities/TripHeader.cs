/*
 * Maps a trip to dbo.TripHeader, keyed by network id and trip id. A trip has a short code,
 * one-character flags for each weekday and bank holidays, an optional date range and a suspend
 * flag. UniqueCode is a GUID made on construction and never stored. The configuration links
 * service usages to a trip through their nullable TripHeader_ pair of columns. It also links trip
 * times through (PTNetworkId, TripHeaderId), so both kinds of child must be in the trip's network.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GARLELIO.Services.Data.Entities
{
    /// <summary>A trip is a grouping of stops in sequence. The trip header holds the BankHoliday day as well as the unique trip number for the trip sequence. </summary>
    


    public class TripHeader : GARLELIO.Services.Data.Contract.IDataTableModel
    {
        public TripHeader()
        {

            // EF also calls the constructor when it loads a row, so each load of the same row gets
            // a different UniqueCode.
            UniqueCode = Guid.NewGuid().ToString();

            // The collections start empty so children can be added before the first save.
            ServiceUsages = new List<ServiceUsages>();


            TripTimes = new List<TripTime>();

           
        }


        public  int PTNetworkId { get; set; }
        public  int TripHeaderId { get; set; }
        public  int? RouteHeaderId { get; set; }
        public  string Code { get; set; }
        /// <summary>
        /// Each day flag is limited to one character by the configuration.
        /// </summary>
        public  string Monday { get; set; }
        public  string Tuesday { get; set; }
        public  string Wednesday { get; set; }
        public  string Thursday { get; set; }
        public  string Friday { get; set; }
        public  string Saturday { get; set; }
        public  string Sunday { get; set; }
        public  string BankHoliday { get; set; }
        /// <summary>
        /// Both dates are nullable; a trip can have no date range.
        /// </summary>
        public  DateTime? StartDate { get; set; }
        public  DateTime? EndDate { get; set; }
        public  bool Suspend { get; set; }
        /// <summary>
        /// Plain ids with no navigation property next to them; nothing here configures a foreign
        /// key for them.
        /// </summary>
        public  int? TripHeaderAssistanceServiceId { get; set; }

        public int? TripHeaderServiceFacilitySetId { get; set; }


        // Ignored properties
        public  string UniqueCode { get; set; } // This is not persisted to the database, but is unique per item.



        public virtual PTNetwork PTNetwork { get; set; }

        public virtual RouteHeader RouteHeader { get; set; }

        public virtual ICollection<ServiceUsages> ServiceUsages { get; set; }

        public virtual ICollection<TripTime> TripTimes { get; set; }
    }

    public class TripHeaderConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<TripHeader>
    {

        public TripHeaderConfiguration()
        {
            ToTable("dbo.TripHeader");

            // Column order makes the key order (PTNetworkId, TripHeaderId), which DbSet.Find
            // expects.
            HasKey(x => new { x.PTNetworkId, x.TripHeaderId }); 

            // Indexes
            HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false); 


            // Properties
            Property(x => x.PTNetworkId).HasColumnOrder(0);
            Property(x => x.TripHeaderId).HasColumnOrder(1);
            // A Code longer than six characters does not fit the column.
            Property(x => x.Code).HasMaxLength(6);
            Property(x => x.Monday).HasMaxLength(1);
            Property(x => x.Tuesday).HasMaxLength(1);
            Property(x => x.Wednesday).HasMaxLength(1);
            Property(x => x.Thursday).HasMaxLength(1);
            Property(x => x.Friday).HasMaxLength(1);
            Property(x => x.Saturday).HasMaxLength(1);
            Property(x => x.Sunday).HasMaxLength(1);
            Property(x => x.BankHoliday).HasMaxLength(1);

            // Ignore properties
            Ignore(x => x.UniqueCode);

            // Relationships
            System.Data.Entity.ModelConfiguration.Configuration.CascadableNavigationPropertyConfiguration serviceUsages = HasMany<ServiceUsages>(e => e.ServiceUsages) 
                .WithOptional(e => e.TripHeader).HasForeignKey(e => new { e.TripHeader_PTNetworkId, e.TripHeader_TripHeaderId });
               
            // TripTime's PTNetworkId also belongs to its foreign key to Stop, so one column ties a
            // trip time to a trip and a stop in the same network.
            System.Data.Entity.ModelConfiguration.Configuration.CascadableNavigationPropertyConfiguration tripTimes = HasMany<TripTime>(e => e.TripTimes) 
                .WithOptional(e => e.TripHeader).HasForeignKey(e => new { e.PTNetworkId, e.TripHeaderId });
               
        }
    }
}
