using System;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// A visual record for the analysis report with the destination id and name.
    /// </summary>
    [Serializable]
    public class BasicResult : BaseVisualReportItem
    {
        /// <summary>
        /// destination id of current target
        /// </summary>
        public int DestinationId { get; set; }

        /// <summary>
        /// gets or sets the destination name
        /// </summary>
        public string DestinationName { get; set; }
    }
}
