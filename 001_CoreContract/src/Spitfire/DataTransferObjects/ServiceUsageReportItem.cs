/*
 * Plain row of a service usage report: a frequency plus service number, operator and direction
 * text.
 */
namespace Core.Contract.Spitfire.DataTransferObjects
{
    public class ServiceUsageReportItem
    {
        public int Frequency { get; set; }
        public string ServiceNumber { get; set; }
        public string Operator { get; set; }
        public string Direction { get; set; }
    }
}
