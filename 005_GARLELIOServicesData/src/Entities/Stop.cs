/*
 * Maps a stop within one transport network to dbo.Stop, keyed by the pair of network id and stop
 * id. Besides code, name, town and a suspend flag, it holds a DbGeometry location. XCoord, YCoord
 * and LocationString are computed columns that the database fills in and EF only reads back. The
 * configuration links route stops and trip times to a stop as optional children. Fare combinations
 * must reference both a start stop and an end stop, and neither of those links cascades on delete.
 */
using Microsoft.SqlServer.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;


namespace GARLELIO.Services.Data.Entities
{
    public class Stop : GARLELIO.Services.Data.Contract.IDataTableModel
    {
        /// <summary>
        /// The collections start empty so child rows can be added to a new stop before it is saved.
        /// </summary>
        public Stop()
        {
            RouteStops = new List<RouteStop>();
            TripTimes = new List<TripTime>();
            FareCombinations = new List<FareCombination>();
            FareCombinations1 = new List<FareCombination>();
        }

        // PK
        public int PTNetworkId { get; set; } // id

        public int StopId { get; set; } // id

        // Properties
        public string Code { get; set; } // (length: 30)

        public string Name { get; set; } // (length: 48)

        public string Town { get; set; } // (length: 24)

        public bool Suspend { get; set; } // Suspend

        /// <summary>
        /// Mapped to a SQL Server geometry column.
        /// </summary>
        public DbGeometry Location { get; set; }

        /// <summary>
        /// Has no setter, so EF does not map it. Each read parses LocationString again, which
        /// yields a fresh SqlGeometry every time.
        /// </summary>
        public SqlGeometry LocationGeometry => Core.Common.Extensions.Extensions.ToSqlGeometry(LocationString);

        public double? XCoord { get; set; }

        public double? YCoord { get; set; }

        /// <summary>
        /// The private setter lets EF fill the value from the computed column, while other code can
        /// only read it.
        /// </summary>
        public string LocationString { get; private set; }

        public virtual PTNetwork PTNetwork { get; set; }
        public virtual ICollection<RouteStop> RouteStops { get; set; } // RouteStop.RouteStop_Stop
        public virtual ICollection<TripTime> TripTimes { get; set; } // TripTime.TripTime_Stop
        /// <summary>
        /// The stops where fare combinations begin, matched through StartStopId.
        /// </summary>
        public virtual ICollection<FareCombination> FareCombinations { get; set; } // FareCombination.FareCombination0_Stop
        /// <summary>
        /// The stops where fare combinations end, matched through EndStopId.
        /// </summary>
        public virtual ICollection<FareCombination> FareCombinations1 { get; set; } // FareCombination.EndStop
    }

    public class StopConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Stop>
    {
        public StopConfiguration()
        {
            ToTable("dbo.Stop");
            // PK
            HasKey(x => new { x.PTNetworkId, x.StopId });

            // Indexes
            HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false); // fk


            // Properties
            Property(x => x.PTNetworkId).HasColumnOrder(0);
            Property(x => x.StopId).HasColumnOrder(1);
            // Code, Name and Town are limited to 30, 48 and 24 characters.
            Property(x => x.Code).HasMaxLength(30);
            Property(x => x.Name).HasMaxLength(48);
            Property(x => x.Town).HasMaxLength(24);
            // Computed columns are left out of INSERT and UPDATE and read back after SaveChanges,
            // so values set in code are never saved.
            Property(x => x.XCoord).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Computed);
            Property(x => x.YCoord).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Computed);
            Property(x => x.LocationString).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Computed);

            // Relationships
            System.Data.Entity.ModelConfiguration.Configuration.CascadableNavigationPropertyConfiguration routeStops = HasMany<RouteStop>(e => e.RouteStops) 
                .WithOptional(e => e.Stop).HasForeignKey(e => new { e.PTNetworkId, e.StopId });
            // Route stops and trip times use their own (PTNetworkId, StopId) pair as an optional
            // key. Because the network id is in that key, a child can only point to a stop in its
            // own network.
            System.Data.Entity.ModelConfiguration.Configuration.CascadableNavigationPropertyConfiguration tripTimes = HasMany<TripTime>(e => e.TripTimes) 
                .WithOptional(e => e.Stop).HasForeignKey(e => new { e.PTNetworkId, e.StopId });

            // Each fare combination needs a start stop in the same network.
            System.Data.Entity.ModelConfiguration.Configuration.CascadableNavigationPropertyConfiguration startStopFareCombinations = 
                HasMany(e => e.FareCombinations).WithRequired(e => e.StartStop)
                .HasForeignKey(e => new { e.PTNetworkId, e.StartStopId });

            // A second required link from fare combinations to the same table, for the end stop.
            System.Data.Entity.ModelConfiguration.Configuration.CascadableNavigationPropertyConfiguration endStopFareCombinations = 
                HasMany(e => e.FareCombinations1).WithRequired(e => e.EndStop)
                .HasForeignKey(e => new { e.PTNetworkId, e.EndStopId });
            // SQL Server rejects two cascading foreign keys from one table to the same table
            // (multiple cascade paths). With cascade off, deleting a stop that a fare combination
            // still uses fails instead of deleting the fares.
            startStopFareCombinations.WillCascadeOnDelete(false);
            endStopFareCombinations.WillCascadeOnDelete(false);
        }
    }
}
