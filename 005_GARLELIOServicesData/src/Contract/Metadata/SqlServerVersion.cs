/*
 * Server versions numbered from 0. Unknown is an alias of NONE, and both equal 5.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public enum SqlServerVersion
    {
        V2012 = 0,
        V2014,
        V2016,
        V2017,
        V2019,
        NONE,
        Unknown = NONE,
    }
}
