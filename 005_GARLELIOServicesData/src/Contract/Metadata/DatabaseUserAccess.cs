/*
 * User access modes. SINGLE_USER is 0, so an unset value reads as single user.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public enum DatabaseUserAccess
    {
        SINGLE_USER = 0,
        RESTRICTED_USER,
        MULTI_USER,
        NONE,
    }
}
