using System;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// A visual record for the analysis report.
    /// </summary>
    [Serializable]
    public class BaseVisualReportItem
    {
        /// <summary>
        /// origin id of current target census area
        /// </summary>
        public int OriginId { get; set; }

        /// <summary>
        /// gets or sets the origin point x coord
        /// </summary>
        public double OriginXCoord { get; set; }

        /// <summary>
        /// gets or sets the origin point y coord
        /// </summary>
        public double OriginYCoord { get; set; }

        /// <summary>
        /// gets or sets the value
        /// </summary>
        public double Value { get; set; }
    }
}
