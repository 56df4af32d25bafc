namespace Core.Contract.Sector
{
    /// <summary>
    /// Represents a range that a numeric filter will validate against
    /// </summary>
    public class Range : IRange
    {
        /// <summary>
        /// The lowest value in the range
        /// </summary>
        public double LowerValue { get; set; }
        /// <summary>
        /// The highest value in the range
        /// </summary>
        public double UpperValue { get; set; }
        /// <summary>
        /// Is the filtered value greater than or equal to the LowerValue?
        /// </summary>
        public bool IsLowerValueGreaterThanOrEqualTo { get; set; }
        /// <summary>
        /// Is the filtered value lower than or equal to the UpperValue?
        /// </summary>
        public bool IsUpperValueLessThanOrEqualTo { get; set; }
        /// <summary>
        /// The operator for the lower value - '&gt; or &gt;=' based on the values of IsLowerValueGreaterThanOrEqualTo
        /// </summary>
        public string LowerOperator => !IsLowerValueGreaterThanOrEqualTo ? ">" : ">=";
        /// <summary>
        /// The operator for the upper value - '&lt; or &lt;=' based on the values of IsUpperValueLessThanOrEqualTo
        /// </summary>
        public string UpperOperator => !IsUpperValueLessThanOrEqualTo ? "<" : "<=";
    }
}
