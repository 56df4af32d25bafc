/*
 * Plain name and numeric value pair with no change notification.
 */
namespace Core.Contract.Spitfire.ObservableObjects
{
    public class DemographicReportPTALArgs
    {
        public string Name { get; set; }
        public double Value { get; set; }
    }
}
