/*
 * Compatibility levels numbered from 0, not by the levels' own numbers. NONE equals 9.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public enum DatabaseCompatibilityLevel
    {
        V70 = 0,
        V80,
        V90,
        V100,
        V110,
        V120,
        V130,
        V140,
        V150,
        NONE,
    }
}
