using System.Collections.Generic;
using Basemap.IO.Contract.CIF.Lite;

namespace Core.Service.Spitfire.PTAL
{
    /// <summary>
    /// Settings for a calculation run. MaxNumberOfThread must be at least 3.
    /// </summary>
    public class PTALCalculationOption
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is logging calculation time.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is logging calculation time; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoggingCalculationTime { get; set; }
        /// <summary>
        /// Gets or sets the calculation time log file address.
        /// </summary>
        /// <value>
        /// The calculation time log file address.
        /// </value>
        public string CalculationTimeLogFileAddress { get; set; } = "";
        /// <summary>
        /// Gets or sets the maximum number of thread.
        /// </summary>
        /// <value>
        /// The maximum number of thread.
        /// </value>
        public int MaxNumberOfThread { get; set; } = 8;
        /// <summary>
        /// Gets or sets a value indicating whether [normalize roads].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [normalize roads]; otherwise, <c>false</c>.
        /// </value>
        public bool NormalizeRoads { get; set; }
        /// <summary>
        /// Gets or sets the sqrt of origins buffer.
        /// </summary>
        /// <value>
        /// The sqrt of origins buffer.
        /// </value>
        public int SqrtOfOriginsBuffer { get; set; }
        /// <summary>
        /// Gets or sets the walk speed when not on network.
        /// </summary>
        /// <value>
        /// The walk speed when not on network.
        /// </value>
        public double WalkSpeedWhenNotOnNetwork { get; set; } = 1.33d;
        /// <summary>
        /// Gets or sets the walk time variance when not on network.
        /// </summary>
        /// <value>
        /// The walk time variance when not on network.
        /// </value>
        public double WalkVarianceWhenNotOnNetwork { get; set; } = 1.2;
        /// <summary>
        /// Gets or sets the vehicle time reliability.
        /// </summary>
        /// <value>
        /// The vehicle time reliability.
        /// </value>
        public Dictionary<VehicleType, double> VehicleTimeReliability { get; set; }
        /// <summary>
        /// Gets or sets the vehicle distance catchment.
        /// </summary>
        /// <value>
        /// The vehicle distance catchment.
        /// </value>
        public Dictionary<VehicleType, int> VehicleDistanceCatchment { get; set; }
    }
}
