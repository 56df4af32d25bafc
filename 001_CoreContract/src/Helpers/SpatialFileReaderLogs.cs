/*
 * Holds the log messages gathered for one row of a spatial file read, keyed by row number and road
 * link id.
 */
using System.Collections.Generic;

namespace Core.Contract.Helpers
{
    public struct SpatialFileReaderLogs
    {
        #region Properties

        public string RoadLinkId { get; set; }
        public int RowNumber { get; set; }
        public List<string> Logs { get; set; }

        #endregion Properties

        public SpatialFileReaderLogs(int rowNumber, string roadRoadLinkId, List<string> logs)
        {
            // The list is stored by reference, and a default-constructed value has null Logs.
            RowNumber = rowNumber;
            RoadLinkId = roadRoadLinkId;
            Logs = logs;
        }
    }
}
