/*
 * Two fare versions numbered from zero, so Version01 is the default.
 */
namespace Core.Contract.Spitfire.Args
{
    public enum GTFSFareTypeEnum
    {
        Version01 = 0, Version02 = 1
    }
}
