/*
 * Buffers each origin's total accessibility index and inserts the rows into the database in
 * batches of 1,000, tagging each row with the header's id. Finish inserts whatever is left. The
 * class can also save the header, update its extent and grid size, and set its status flag through
 * the base service.
 */
using GARLELIO.Services.Data.Contract.Entities;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using System.Collections.Generic;
using System.Threading;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire.PTAL
{
    public class ExportPTALToDatabase : HeaderedBaseService, IExportPTALResult, IHeaderedService
    {
        private readonly PTALDatabaseService _databaseService;
        private readonly PTALResultHeaders _ptalResultHeader;

        private readonly List<PTALResults> _tempPTALResults = new List<PTALResults>(8_000);

        public ExportPTALToDatabase(PTALResultHeaders ptalResultHeader)
        {
            _ptalResultHeader = ptalResultHeader;
            _databaseService = new PTALDatabaseService();
        }

        public PTALResultHeaders PTALResultHeader => _ptalResultHeader;

        /// <summary>
        /// This may pass an empty list when the last batch was exactly 1,000 rows.
        /// </summary>
        public void Finish(CancellationToken cancellationToken = default)
        {
            _databaseService.InsertResult(_tempPTALResults, cancellationToken);
            _tempPTALResults.Clear();
        }

        public void SaveHeader()
        {
            _databaseService.AddOrUpdateHeader(_ptalResultHeader);
        }

        /// <summary>
        /// The header is saved straight away, so the new extent and grid size are persisted before
        /// any later results.
        /// </summary>
        public void UpdateExtentAndGridSize(string extent, int gridSize)
        {
            _ptalResultHeader.Extent = extent;
            _ptalResultHeader.GridSize = gridSize;

            SaveHeader();
        }
        public void Write(int originId, double index, CancellationToken cancellationToken = default)
        {
            // The index is rounded to two decimals before it is stored.
            _tempPTALResults.Add(new PTALResults
            {
                OriginId = originId,
                TotalAccessibilityIndex = System.Math.Round(index, 2),
                PTALResultHeaderId = _ptalResultHeader.PTALResultHeaderId
            });

            // The buffer is cleared after each insert, so the count is a multiple of 1,000 only
            // when it has just reached 1,000.
            if (_tempPTALResults.Count % 1_000 != 0)
            {
                return;
            }

            _databaseService.InsertResult(_tempPTALResults, cancellationToken);
            _tempPTALResults.Clear();
        }

        public void SetStatus(RowStatus status, int headerId, ITRACCDbContext dbContext = null)
        {
            SetRecordHeaderFlag<PTALResultHeaders>(status, headerId, dbContext);
        }
    }
}
