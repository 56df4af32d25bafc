/*
 * Holds the accessibility of a stop as free-form strings: access kinds, signals, assistance,
 * availability by day flags, times and day offset, operator and an info link. It maps to
 * dbo.StopAccessibility with a composite key of Id and PTNetworkId. None of its properties holds a
 * stop id.
 */
using System.ComponentModel.DataAnnotations;

namespace GARLELIO.Services.Data.Entities
{
    public class StopAccessibility : GARLELIO.Services.Data.Contract.IDataTableModel
    {
         //PK
        public int Id { get;  set; }
        //FK
        public int PTNetworkId { get; set; }
         
        
        public string MobilityImpairedAccess { get; set; }
        public string ServicesAtStopAreNormallyAccessible { get; set; }
        public string Note { get; set; }
        public string WheelchairAccess { get; set; }
        public string StepFreeAccess { get; set; }
        public string EscalatorFreeAccess { get; set; }
        public string LiftFreeAccess { get; set; }
        public string AudibleSignalsAvailable { get; set; }
        public string VisualSignsAvailable { get; set; }
        public string AssistanceAvailability { get; set; }
        /// <summary>
        /// No length limit is set for the day fields, unlike the one-character day columns of
        /// TripHeader.
        /// </summary>
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string Sunday { get; set; }
        /// <summary>
        /// Times and day offset are kept as text and are not parsed here.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string DayOffset { get; set; }
        public string OperatorRef { get; set; }
        public string InfoUrl { get; set; }



        public virtual PTNetwork  PTNetwork { get; set; }
 

    }

    public class StopAccessibilityConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<StopAccessibility>
    {

        public StopAccessibilityConfiguration()
        {
            ToTable("dbo.StopAccessibility");
            // The key includes the network id, so the same Id can occur in several networks.
            // Column order sets the key order Find expects: Id, then PTNetworkId.
            HasKey(x => new { x.Id, x.PTNetworkId }); 
            // Indexes
            HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
            Property(x => x.Id).HasColumnOrder(0);
            Property(x => x.PTNetworkId).HasColumnOrder(1);
        }
    }
}
