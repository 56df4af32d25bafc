/*
 * None, zero, then four traffic instruction kinds valued one to four.
 */
namespace Core.Common.Enumerations
{
    public enum InstructionType
    {
        None,
        NoTurn,
        MandatoryTurn,
        OneWay,
        NoEntry
    }
}
