/*
 * A filter made of a column, an operator string and a value string.
 */
namespace Core.Contract.Sector
{
    public interface IFilter
    {
        Column Column { get; set; }

        string FilterOperator { get; set; }

        string Value { get; set; }
    }
}
