/*
 * A numeric range with lower and upper values, a flag for each bound, and read-only operator
 * strings.
 */
namespace Core.Contract.Sector
{
    public interface IRange
    {
        double LowerValue { get; set; }
        double UpperValue { get; set; }
        bool IsLowerValueGreaterThanOrEqualTo { get; set; }
        bool IsUpperValueLessThanOrEqualTo { get; set; }

        string LowerOperator { get; }
        string UpperOperator { get; }
    }
}
