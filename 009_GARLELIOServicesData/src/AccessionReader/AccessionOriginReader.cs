/*
 * Loads origin sets and their weighted points from a tabular access file into
 * ODHeader<OriginContract> objects, following the same flow as the destination reader. The
 * required columns set in the constructor feed CheckStructure. ReadTables filters the TOriginSet
 * and TOrigins tables by set id. Convert builds headers first and then attaches each valid origin
 * row to the header with the matching OriginSetID, while ReadHeaders returns names and ids only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Common.Enumerations;
using Basemap.IO.Core.Importers.Tabular;
using Core.Contract.Spitfire;
using System.Data;
using Core.Contract.Interfaces.AccessionReader;
using PointMap.Geometry;

namespace GARLELIO.Services.Data.AccessionReader
{
    public class AccessionOriginReader : AccessionReader<ODHeader<OriginContract>>, IAccessionOriginReader
    {
        public AccessionOriginReader(string path, string password) : base(path, password)
        {
            // The points table's coordinate columns are listed in lower case ("ycoord", "xcoord"),
            // and Convert reads them under the same spelling.
            this.ShouldHaveColumns = new Dictionary<AccessionTableNames, IList<string>>()
            {
                {AccessionTableNames.TOrigins, new List<string>()
                {"ycoord","xcoord", "OriginSetID", "WeightFactor", "OriginID","Description"} },
                {AccessionTableNames.TOriginSet, new List<string>{ "OriginSetID", "OriginSetDescription", "OriginSetName"} }
            };
                    
        }

        public override IList<ODHeader<OriginContract>> ReadHeaders()
        {
            CheckHeaderExists();
            // Reads every set row (limit -1) and keeps only the name and the integer id;
            // descriptions and points are not loaded.
            return AccessFileImporter.GetRows(AccessionTableNames.TOriginSet.ToString(), -1).Rows.Cast<DataRow>().Select(dataRow =>
                new ODHeader<OriginContract>() {
                    Name = dataRow["OriginSetName"].ToString(),
                    HeaderId = (int)dataRow["OriginSetId"]
                }).ToList();
        }

        protected override IDictionary<AccessionTableNames, DataTable> ReadTables(IList<int> ids)
        {
            // Produces a filter such as "OriginSetID in (1,2)". When no row matches,
            // an empty table with the same columns is used.
            string condition = new StringBuilder().Append("OriginSetID in (")
           .Append(string.Join(",",ids)).ToString() + ")";
            return new Dictionary<AccessionTableNames, DataTable>()
            {
                {AccessionTableNames.TOriginSet ,SelectToTable(AccessFileImporter.GetRows(AccessionTableNames.TOriginSet.ToString(),-1), condition)  },
                 {AccessionTableNames.TOrigins ,SelectToTable(AccessFileImporter.GetRows(AccessionTableNames.TOrigins.ToString(),-1), condition) }
            };
        }

        /// <summary>
        /// The Clone branch is needed because CopyToDataTable throws when given an empty array.
        /// </summary>
        private static DataTable SelectToTable(DataTable table, string condition)
        {
            DataRow[] rows = table.Select(condition);
            return rows.Length > 0 ? rows.CopyToDataTable() : table.Clone();
        }

        protected override IList<ODHeader<OriginContract>> Convert(IDictionary<AccessionTableNames, DataTable> tables)
        {
            DataTable headers = tables[AccessionTableNames.TOriginSet];
            var originHeaders = new List<ODHeader<OriginContract>>();
            for (int i = 0; i < headers.Rows.Count; i++)
            {
                // A set row whose OriginSetID is not an integer produces no header.
                if (int.TryParse(headers.Rows[i]["OriginSetID"].ToString(), out int headerId))
                {
                    var h = new ODHeader<OriginContract>
                    {
                        Description = headers.Rows[i]["OriginSetDescription"].ToString(),
                        Name = headers.Rows[i]["OriginSetName"].ToString(),
                        HeaderId = headerId
                    };
                    originHeaders.Add(h);
                }
            }
            DataTable points = tables[AccessionTableNames.TOrigins];
            for (int i = 0; i < points.Rows.Count; i++)
            {
                // Unlike a destination, an origin also needs a numeric WeightFactor. A row with
                // any of these five values unparsable is left out without an error.
                if (double.TryParse(points.Rows[i]["ycoord"].ToString(), out double yCoord) &&
                double.TryParse(points.Rows[i]["xcoord"].ToString(), out double xCoord)&& 
                int.TryParse(points.Rows[i]["OriginSetID"].ToString(),out int originSetId)&& 
                double.TryParse(points.Rows[i]["WeightFactor"].ToString(),out double weightFactor)&&
                int.TryParse(points.Rows[i]["OriginID"].ToString(), out int originPointId))
                {
                    // The point's Name is taken from the Description column, since the required
                    // list has no separate name column.
                    var point = new OriginContract() { 
                        YCoord = yCoord,
                        XCoord = xCoord,
                        Name = points.Rows[i]["Description"].ToString(),
                        OriginHeaderId = originSetId,
                        WeightFactor = weightFactor,
                        OriginId = originPointId
                    };
                    // With headers 1 and 2, a point with OriginSetID 2 joins header 2 and one with
                    // 5 is dropped. If header ids repeat, only the first matching header receives
                    // the point.
                    var od = originHeaders.Where(h => h.HeaderId == point.OriginHeaderId).ToArray();
                    //possibly doesn't exist, so we accound for that possibility 
                    if(od.Any())
                    {
                        od.First().Points.Add(point); 
                    }
                }
            }
            return originHeaders;
        }

        protected override bool CheckStructure()
        {
            // Both tables must exist before any column lookup is attempted; otherwise the
            // structure check fails.
            if(!AccessFileImporter.GetDataHoldersNames().Contains(AccessionTableNames.TOriginSet.ToString())||
                !AccessFileImporter.GetDataHoldersNames().Contains(AccessionTableNames.TOrigins.ToString()))
            {
                return false;
            }
            var columnNmamesPoint = AccessFileImporter.GetColumnsNames(AccessionTableNames.TOrigins.ToString());
            var columnNamesHeader = AccessFileImporter.GetColumnsNames(AccessionTableNames.TOriginSet.ToString());
            // Passes only when every required column is present. The point and header checks are
            // computed separately, and both must hold.
            bool pointsCheck = ShouldHaveColumns[AccessionTableNames.TOrigins].All(columnNmamesPoint.Contains);
            bool headerCheck = ShouldHaveColumns[AccessionTableNames.TOriginSet].All(columnNamesHeader.Contains);
            return pointsCheck && headerCheck;
        }
    }
}
