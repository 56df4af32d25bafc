/*
 * Sets the status flag on one stored header record, chosen by the entity type argument, and saves
 * it. A caller can pass its own database context so the change joins its unit of work. Otherwise a
 * context for the active project is created and disposed around the update.
 */
namespace Core.Service
{
    using System.Linq;
    using Contract.Data;
    using GARLELIO.Services.Data;
    using GARLELIO.Services.Data.Contract.Entities;
    using GARLELIO.Services.Data.Entities;

    public class HeaderedBaseService : BaseService
    {
        protected void SetRecordHeaderFlag<TEntity>(RowStatus status, int headerId, ITRACCDbContext dbContext = null)
            where TEntity : IHeaderedEntity
        {
            // Zero or negative ids are ignored, and the call returns without touching the
            // database.
            if (headerId <= 0)
            {
                return;
            }

            if (dbContext == null)
            {
                // The parameter itself is reassigned, so the local function below sees the new
                // context. Only a context created here is disposed, never one passed in.
                using (dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    SetRecordStatus();
                }
            }
            else
            {
                SetRecordStatus();
            }

            void SetRecordStatus()
            {
                IHeaderedEntity resultHeader = null;
                // Types are matched by simple name, not by identity, and each branch queries its
                // own table by that table's key column.
                if (typeof(TEntity).Name == typeof(PTNetwork).Name)
                {
                    // Single throws when no row, or more than one row, has this id, so a missing
                    // header surfaces as an exception.
                    resultHeader = dbContext.PTNetworks.Single(x => x.PTNetworkId == headerId);
                }
                else if (typeof(TEntity).Name == typeof(CensusHeaders).Name)
                {
                    resultHeader = dbContext.CensusHeaders.Single(x => x.CensusHeaderId == headerId);
                }
                else if (typeof(TEntity).Name == typeof(OriginHeader).Name)
                {
                    resultHeader = dbContext.OriginHeaders.Single(x => x.OriginHeaderId == headerId);
                }
                else if (typeof(TEntity).Name == typeof(DestinationHeader).Name)
                {
                    resultHeader = dbContext.DestinationHeaders.Single(x => x.DestinationHeaderId == headerId);
                }
                else if (typeof(TEntity).Name == typeof(RoadNetwork).Name)
                {
                    resultHeader = dbContext.RoadNetworks.Single(x => x.RoadNetworkId == headerId);
                }
                else if (typeof(TEntity).Name == typeof(ResultHeader).Name)
                {
                    resultHeader = dbContext.ResultHeaders.Single(x => x.ResultHeaderId == headerId);
                }
                else if (typeof(TEntity).Name == typeof(PTALResultHeaders).Name)
                {
                    resultHeader = dbContext.PTALResultHeaders.Single(x => x.PTALResultHeaderId == headerId);
                }
                else
                {
                    // Any other header type throws before anything is saved.
                    throw new System.NotImplementedException();
                }

                resultHeader.Status = status;
                dbContext.SaveChanges();
            }
        }
    }
}
