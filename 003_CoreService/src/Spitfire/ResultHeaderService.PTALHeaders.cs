/*
 * Lists active PTAL result headers, newest id first, each mapped to a contract with its origin
 * header name and result count added.
 */
using AutoMapper;
using Core.Common.Enumerations;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using System.Collections.Generic;
using System.Linq;
using GARLELIO.Services.Data.Contract.Entities;

namespace Core.Service.Spitfire
{
    public partial class ResultHeaderService : HeaderedBaseService, IResultHeaderService
    {
        public IEnumerable<PTALResultHeaderContract> GetPTALResultHeaders()
        {
            // Because the method is an iterator, the context is created only when enumeration
            // starts and is disposed when it ends or the enumerator is disposed.
            using (ITRACCDbContext ctx = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // ToList loads every active row, with origin name and result count from the same
                // query, before the first item is yielded.
                foreach (var s in ctx.PTALResultHeaders.Where(x => x.Status == RowStatus.Active).Select(x => new { PTALResultHeader = x, OriginHeaderName = x.OriginHeader.Name, NumberOfItems = x.PTALResults.Count }).OrderByDescending(x => x.PTALResultHeader.PTALResultHeaderId).ToList())
                {
                    var result = new PTALResultHeaderContract();
                    Mapper.Map(s.PTALResultHeader, result);

                    // Set after mapping so these projected values replace anything the mapper
                    // wrote.
                    result.OriginHeaderName = s.OriginHeaderName;
                    result.NumberOfItems = s.NumberOfItems;

                    yield return result;
                }
            }
        }
    }
}
