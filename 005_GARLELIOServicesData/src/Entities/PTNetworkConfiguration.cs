/*
 * Entity Framework 6 fluent mapping that stores PTNetwork in dbo.PTNetwork, keyed on PTNetworkId,
 * and makes it the required parent of each per-network child set through a PTNetworkId foreign key
 * on the child. It takes effect only once an instance is added to a DbModelBuilder's
 * configurations while the model is built. Because every relationship here is required, no child
 * row can exist without a network.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class PTNetworkConfiguration : EntityTypeConfiguration<PTNetwork>
    {
        public PTNetworkConfiguration()
        {
            // Table Definition
            ToTable("dbo.PTNetwork");

            // Primary key
            HasKey(x => x.PTNetworkId);

            // Constraints
            Property(x => x.Name).HasMaxLength(100);
            Property(x => x.Description).HasMaxLength(500);
            // Extent is capped at 4000 characters, the largest non-MAX nvarchar length in SQL
            // Server, so it maps to nvarchar(4000) rather than nvarchar(max).
            Property(x => x.Extent).HasMaxLength(4000);

            // PTNetworkConfiguration one-to-many
            HasMany(x => x.DRTRoutes).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            // Like DRTRoutes above, each mapping from here through WheelchairVehicleEquipments
            // sets no cascade option, so whether deleting a network also deletes these children is
            // left to the model's cascade-delete conventions.
            HasMany(x => x.DRTServices).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.RouteDirections).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.RouteHeaders).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.RouteStops).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.Services).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.Stops).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.TripTimes).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.TripHeaders).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.AccessVehicleEquipments).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.PTALResultHeaders).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.ServiceAssistanceServices).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.ServiceServiceFacilitySets).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.StopAccessibilities).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.TripHeaderAssistanceServices).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.TripHeaderServiceFacilitySets).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.VehiclePassengerInfoEquipments).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);
            HasMany(x => x.WheelchairVehicleEquipments).WithRequired(x => x.PTNetwork).HasForeignKey(x => x.PTNetworkId);

            // The three fare sets and FareFileSummaries turn cascade delete off, so the database
            // rejects deleting a PTNetwork while any such row still references it; those rows must
            // be deleted or given another PTNetworkId first.
            HasMany(e => e.FareCombinations).WithRequired(e => e.PTNetwork).HasForeignKey(x => x.PTNetworkId).WillCascadeOnDelete(false);
            HasMany(e => e.FarePasses).WithRequired(e => e.PTNetwork).HasForeignKey(x => x.PTNetworkId).WillCascadeOnDelete(false);
            HasMany(e => e.FareUserTickets).WithRequired(e => e.PTNetwork).HasForeignKey(x => x.PTNetworkId).WillCascadeOnDelete(false);

            HasMany(e => e.FareFileSummaries).WithRequired(e => e.PTNetwork).HasForeignKey(x => x.PTNetworkId).WillCascadeOnDelete(false);
        }
    }
}
