/*
 * All, zero and default, precedes Male and Female, one and two.
 */
namespace Core.Common.Enumerations
{
    public enum HansenGender
    {
        All,
        Male,
        Female
    }
}
