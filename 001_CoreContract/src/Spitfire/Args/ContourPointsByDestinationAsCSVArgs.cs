using System.Collections.Generic;
using ThinkGeo.Core;

namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// The contour points of each destination (as CreateContour returns them), to write as CSV.
    /// </summary>
    public class ContourPointsByDestinationAsCSVArgs
    {
        public Dictionary<int, List<PointShape>> Points { get; set; }
    }
}
