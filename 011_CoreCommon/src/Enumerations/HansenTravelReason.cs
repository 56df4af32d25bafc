/*
 * Five trip purposes valued zero to four; ToWork is default.
 */
namespace Core.Common.Enumerations
{
    public enum HansenTravelReason
    {
        ToWork,
        ToEducation,
        ToLearning,
        ToHealthcare,
        ToLocalCentres
    }
}
