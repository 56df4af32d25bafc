/*
 * Declares a class with no members, so instances hold no values.
 */
namespace Core.Contract.Spitfire.Demographic
{
    public class DemographicEnitreAreaReport
    {
    }
}
