/*
 * Declares setting the row status of a header, optionally using a supplied database context.
 */
using GARLELIO.Services.Data.Contract.Entities;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IHeaderedService
    {
        void SetStatus(RowStatus status, int headerId, Data.ITRACCDbContext dbContext = null);
    }
}
