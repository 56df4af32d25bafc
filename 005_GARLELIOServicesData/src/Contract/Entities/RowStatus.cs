/*
 * Row states in order. Importing is 0, so a status that was never set reads as Importing. The
 * other names the code uses are aliases: work in progress is Importing, a finished row is Active,
 * and a failed, cancelled or rolled-back row is Deleted.
 */
namespace GARLELIO.Services.Data.Contract.Entities
{
    public enum RowStatus
    {
        Importing
        ,
        Active,
        Deleted,

        Processing = Importing,
        Added = Active,
        Created = Active,
        Complete = Active,
        Committed = Active,
        Inactive = Deleted,
        InActive = Deleted,
        Canceled = Deleted,
        Cancelled = Deleted,
        RolledBack = Deleted,
        Error = Deleted,
        Incomplete = Deleted
    }
}
