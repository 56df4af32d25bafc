/*
 * Two enums. EqualTo and Custom come first, so each holds the value zero and is its type's
 * default.
 */
namespace Core.Contract
{
    public enum CompareToOperation
    {
        EqualTo,
        LessThan,
        GreaterThan
    }

    public enum DataBaseType
    {
        Custom,
        SQLExpress,
        LocalDB
    }
}
