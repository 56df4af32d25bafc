/*
 * Declares storage of PTAL results: headers can be added or updated, deleted by id and listed, and
 * result rows are inserted in bulk with optional cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using GARLELIO.Services.Data.Entities;

namespace Core.Contract.Interfaces
{
    public interface IPTALDatabaseService
    {
        int AddOrUpdateHeader(PTALResultHeaders resultHeader);

        void DeleteHeader(int ptalResultHeaderId);

        IList<PTALResultHeaders> GetHeaders();

        void InsertResult(IList<PTALResults> results, CancellationToken cancellationToken = default(CancellationToken));
    }
}
