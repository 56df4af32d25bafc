/*
 * Reads destination sets and their points from a tabular access file into
 * ODHeader<DestinationContract> objects. The constructor records the columns each of the two
 * tables must carry, and CheckStructure compares those lists with what the file holds. ReadTables
 * filters both tables down to the requested set ids. Convert then turns the filtered tables into
 * headers, attaching each parsed point to the header whose id matches its DestinationSetID.
 * ReadHeaders lists every set by name and id without loading points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GARLELIO.Services.Data.Contract;
using Core.Common.Enumerations;
using Basemap.IO.Core.Importers.Tabular;
using System.Data;
using Core.Contract.Spitfire;
using Core.Contract.Interfaces.AccessionReader;
using PointMap.Geometry;


namespace GARLELIO.Services.Data.AccessionReader
{
    public class AccessionDestinationReader : AccessionReader<ODHeader<DestinationContract>>, IAccessionDestinationReader
    {
        /// <summary>
        /// The required column lists are the only state this constructor sets. CheckStructure reads
        /// them by table key, so both tables need an entry here.
        /// </summary>
        public AccessionDestinationReader(string path, string password) : base(path, password)
        {
            this.ShouldHaveColumns = new Dictionary<AccessionTableNames, IList<string>>()
            {
                {AccessionTableNames.TDestinationPoints, new List<string>()
                {"YCoord","XCoord", "Float01", "Float02", "Float03","DestinationSetID", "DestinationID", "Date01", "Date02", "Date03",
                    "DestinationDescription","Str01","Str02","Str03", "DestinationName"} },
                {AccessionTableNames.TDestinationSet, new List<string> { "DestinationSetID", "DestinationSetDescription", "DestinationSetName" } }
            };
                    
        }

        public override IList<ODHeader<DestinationContract>> ReadHeaders()
        {
            // Reads the whole set table with a row limit of -1 and fills only Name and HeaderId;
            // no description or points are read here.
            CheckHeaderExists();
            return AccessFileImporter.GetRows(AccessionTableNames.TDestinationSet.ToString(), -1).Rows.Cast<DataRow>().Select(dataRow =>
            new ODHeader<DestinationContract>() {
              Name = dataRow["DestinationSetName"].ToString(),
              HeaderId = (int)dataRow["DestinationSetId"]
            }).ToList();
        }

        protected override IDictionary<AccessionTableNames, DataTable> ReadTables(IList<int> ids)
        {
            // Builds a filter from the ids joined by commas, so ids 3 and 8 give "DestinationSetID
            // in (3,8)". The same filter works on both tables because each carries a
            // DestinationSetID column.
            string condition = new StringBuilder().Append("DestinationSetID in (")
           .Append(string.Join(",",ids)).ToString() + ")";
            return new Dictionary<AccessionTableNames, DataTable>()
            {
                {AccessionTableNames.TDestinationSet ,SelectRows(AccessFileImporter.GetRows(AccessionTableNames.TDestinationSet.ToString(),-1), condition)  },
                 {AccessionTableNames.TDestinationPoints ,SelectRows(AccessFileImporter.GetRows(AccessionTableNames.TDestinationPoints.ToString(),-1), condition) }
            }; 
        }

        /// <summary>
        /// DataTable.Select returns the matching rows. CopyToDataTable throws on an empty array, so
        /// when nothing matches, a Clone of the source (columns only, no rows) is returned instead.
        /// </summary>
        private static DataTable SelectRows(DataTable table, string condition)
        {
            DataRow[] rows = table.Select(condition);
            return rows.Length > 0 ? rows.CopyToDataTable() : table.Clone();
        }

        /// <summary>
        /// Needs both TDestinationSet and TDestinationPoints keys, as ReadTables builds them.
        /// Headers are built first so that points can be matched to them afterwards.
        /// </summary>
        protected override IList<ODHeader<DestinationContract>> Convert(IDictionary<AccessionTableNames, DataTable> tables)
        {
            DataTable headers = tables[AccessionTableNames.TDestinationSet];
            var destinationHeader = new List<ODHeader<DestinationContract>>();
            for (int i = 0; i < headers.Rows.Count; i++)
            {
                // A set row whose id does not parse as an int is skipped, so any points belonging
                // to it have nowhere to go later.
                if (int.TryParse(headers.Rows[i]["DestinationSetID"].ToString(), out int headerId))
                {
                    var h = new ODHeader<DestinationContract>
                    {
                        Description = headers.Rows[i]["DestinationSetDescription"].ToString(),
                        Name = headers.Rows[i]["DestinationSetName"].ToString(),
                        HeaderId = headerId
                    };
                    destinationHeader.Add(h);
                }
            }
            DataTable points = tables[AccessionTableNames.TDestinationPoints];
            for (int i = 0; i < points.Rows.Count; i++)
            {
                // A point row is skipped silently unless both coordinates and both ids parse; &&
                // stops at the first failure.
                if (double.TryParse(points.Rows[i]["YCoord"].ToString(), out double yCoord) &&
                double.TryParse(points.Rows[i]["XCoord"].ToString(), out double xCoord)&& 
                int.TryParse(points.Rows[i]["DestinationSetID"].ToString(),out int destinationId)&& 
                int.TryParse(points.Rows[i]["DestinationID"].ToString(),out int pointId))
                {
                    var point = new DestinationContract
                    {
                      YCoord = yCoord,
                      XCoord = xCoord,
                      Date1 = string.IsNullOrEmpty(points.Rows[i]["Date01"].ToString()) ? DateTime.MinValue : DateTime.Parse(points.Rows[i]["Date01"].ToString()),
                      Date2 = string.IsNullOrEmpty(points.Rows[i]["Date02"].ToString()) ? DateTime.MinValue : DateTime.Parse(points.Rows[i]["Date02"].ToString()),
                      Date3 = string.IsNullOrEmpty(points.Rows[i]["Date03"].ToString()) ? DateTime.MinValue : DateTime.Parse(points.Rows[i]["Date03"].ToString()),
                      Description = points.Rows[i]["DestinationDescription"].ToString(),
                      DestinationHeaderId = destinationId,
                      Float1 = string.IsNullOrEmpty(points.Rows[i]["Float01"].ToString()) ? 0 : double.Parse(points.Rows[i]["Float01"].ToString()),
                      Float2 = string.IsNullOrEmpty(points.Rows[i]["Float02"].ToString()) ? 0 : double.Parse(points.Rows[i]["Float02"].ToString()),
                      Float3 = string.IsNullOrEmpty(points.Rows[i]["Float03"].ToString()) ? 0 : double.Parse(points.Rows[i]["Float03"].ToString()),
                      Str1 = points.Rows[i]["Str01"].ToString(),
                      Str2 = points.Rows[i]["Str02"].ToString(),
                      Str3 = points.Rows[i]["Str03"].ToString(),
                      Name = points.Rows[i]["DestinationName"].ToString(),
                      DestinationId = pointId
                    };
                    // Points are attached by set id, so a point with DestinationSetID 8 goes to
                    // the header with HeaderId 8. If two headers share an id, only the first gets
                    // the point, and a point with no matching header is dropped.
                    var destinationIds = destinationHeader.Where(h => h.HeaderId == point.DestinationHeaderId).ToArray();
                    //possibly doesn't exist, so we accound for that possibility 
                    if (destinationIds.Any())
                    {
                        destinationIds.First().Points.Add(point);
                    }
                }
            }
            return destinationHeader;
        }

        protected override bool CheckStructure()
        {
            // Returns false when either table is missing from the file, before any column names
            // are requested.
            if (!AccessFileImporter.GetDataHoldersNames().Contains(AccessionTableNames.TDestinationPoints.ToString()) ||
                !AccessFileImporter.GetDataHoldersNames().Contains(AccessionTableNames.TDestinationSet.ToString()))
            {
                return false;
            }
            var columnNmamesPoint = AccessFileImporter.GetColumnsNames(AccessionTableNames.TDestinationPoints.ToString());
            var columnNamesHeader = AccessFileImporter.GetColumnsNames(AccessionTableNames.TDestinationSet.ToString());
            // Every listed column must appear in the file's table; extra columns in the file do
            // not fail the check.
            bool pointsCheck = ShouldHaveColumns[AccessionTableNames.TDestinationPoints].All(columnNmamesPoint.Contains);
            bool headerCheck = ShouldHaveColumns[AccessionTableNames.TDestinationSet].All(columnNamesHeader.Contains);
            return pointsCheck && headerCheck;
        }
    }
}
