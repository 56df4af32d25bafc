/*
 * Row states in order. Importing is 0, so a status that was never set reads as Importing.
 */
namespace GARLELIO.Services.Data.Contract.Entities
{
    public enum RowStatus
    {
        Importing
        ,
        Active,
        Deleted,
    }
}
