using System.Collections.Generic;
using Core.Common.Enumerations;
using Core.Contract.Spitfire.Demographic;

namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// Inputs of the census-to-origin CSV: the origins with their census values, the calculation
    /// mode and whether the results are distances rather than times.
    /// </summary>
    public class CencusToOriginAsCSVArgs
    {
        public Dictionary<int?, CensusOriginContract> CensusOrigins { get; set; }

        public CalculationMode CalculationMode { get; set; }

        public bool IsDistanceCalculation { get; set; }
    }
}
