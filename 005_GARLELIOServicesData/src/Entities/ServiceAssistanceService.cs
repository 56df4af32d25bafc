/*
 * Holds assistance-service details for one network and maps them to dbo.ServiceAssistanceService.
 * The details include per-day values plus a start time, end time and day offset, all stored as
 * strings.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{   
    public class ServiceAssistanceService : IDataTableModel
    {
        public int ServiceAssistanceServiceId { get; set; }
        public int PTNetworkId { get; set; }
        /// <summary>
        /// ServiceId is a plain column here, since this mapping configures no relationship to
        /// Service for it.
        /// </summary>
        public int ServiceId { get; set; }
        public string AssistanceServiceType { get; set; }
        public string AssistanceAvailability { get; set; }
        public string AccessibilityTrainedStaff { get; set; }
        public string Name { get; set; }
        public string Staffing { get; set; }
        public string AccessibilityTools { get; set; }
        public string Languages { get; set; }
        public string EmergencyServices { get; set; }
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string Sunday { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string DayOffset { get; set; }

        public virtual PTNetwork PTNetwork { get; set; }
    }

    public class ServiceAssistanceServiceConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<ServiceAssistanceService>
    {
        public ServiceAssistanceServiceConfiguration()
                        : base()
        {
            // Primary Key          
            this.ToTable("dbo.ServiceAssistanceService");
            // The key puts ServiceAssistanceServiceId first and PTNetworkId second, the reverse of
            // the other network tables here, and the column order below follows the key.
            this.HasKey(x => new { x.ServiceAssistanceServiceId, x.PTNetworkId });
            // PTNetworkId is not the key's leading column, so this separate index is what serves
            // lookups by network alone.
            this.HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);

            this.Property(x => x.ServiceAssistanceServiceId).HasColumnOrder(0);
            this.Property(x => x.PTNetworkId).HasColumnOrder(1);
        }
    }
}
