/*
 * Describes the assistance offered on a trip: service type, trained staff, staffing, tools,
 * languages and emergency services. It also records when that help is available, by day flags,
 * start and end time and day offset. All of these are kept as strings.
 */
using System.ComponentModel.DataAnnotations;

namespace GARLELIO.Services.Data.Entities
{
    public class TripHeaderAssistanceService : GARLELIO.Services.Data.Contract.IDataTableModel
    {

        //PK
        public int TripHeaderAssistanceServiceId { get; set; }
        public int PTNetworkId { get; set; }
        /// <summary>
        /// These two columns match the key of TripHeader, while TripHeader has its own nullable
        /// TripHeaderAssistanceServiceId; the two are separate values.
        /// </summary>
        public int TripHeaderId { get; set; }

        public string AssistanceServiceType { get; set; }
        public string AssistanceAvailability { get; set; }
        public string AccessibilityTrainedStaff { get; set; }
        public string Name { get; set; }
        public string Staffing { get; set; }
        public string AccessibilityTools { get; set; }
        public string Languages { get; set; }
        public string EmergencyServices { get; set; }
        /// <summary>
        /// No length limit is set for these day fields, unlike TripHeader's one-character day
        /// columns.
        /// </summary>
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



        /// <summary>
        /// The network this assistance record belongs to.
        /// </summary>
        public virtual PTNetwork PTNetwork { get; set; }
         
        
    }
}
