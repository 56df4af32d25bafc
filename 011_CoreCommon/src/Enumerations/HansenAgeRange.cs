/*
 * Four age bands, zero to three; FiveToFifteen overlaps the first two.
 */
namespace Core.Common.Enumerations
{
    public enum HansenAgeRange
    {
        FiveToTen,
        TenToFifteen,
        FiveToFifteen,
        SixteenToNineteen
    }
}
