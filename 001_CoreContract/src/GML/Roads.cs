/*
 * Collects road links and route information, and turns the links into a DataTable with one row per
 * link. Each row ends with a ThinkGeo LineShape built from that link's polyline. Route information
 * is never written to the table.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Core.Contract.GML
{
    [System.Serializable()]
    public class Roads
    { 
        public List<RoadLink> Links { get; set; }
        public List<RoadRouteInformation> RouteInfos { get; set; }

        public Roads()
        {
            RouteInfos = new List<RoadRouteInformation>();
            Links = new List<RoadLink>();
        }

        public DataTable ToDataTable(string shapeColumnName)
        {
            // Returns null, not an empty table, when there are no links, so callers must check for
            // null.
            if (Links == null || !Links.Any())
                return null;
            DataTable dataTable = new DataTable();
            // The index column's name comes from user settings (COREID by default) and holds
            // 1-based sequence numbers.
            dataTable.Columns.Add(Properties.Settings.Default.IndexColumnName, typeof(int));
            dataTable.Columns.Add("TOID", typeof(string));
            dataTable.Columns.Add("DescriptiveTerm", typeof(string));
            dataTable.Columns.Add("DescriptiveTermValue", typeof(int));
            dataTable.Columns.Add("NatureOfRoad", typeof(string));
            dataTable.Columns.Add("LinkLength", typeof(double));
            dataTable.Columns.Add(shapeColumnName, typeof(ThinkGeo.Core.LineShape));
            // One list is reused and cleared for each link. ToArray copies its values, so rows
            // already added stay intact. Values must be added in the same order as the columns
            // above: three links get index values 1, 2 and 3.
            int i = 0;
            var row = new List<object>();
            foreach (var link in Links)
            {
                row.Clear();
                row.Add(++i);
                row.Add(link.TOID);
                row.Add(link.DescriptiveTerm);
                row.Add(link.DescriptiveTermValue);
                row.Add(link.NatureOfRoad);
                row.Add(link.LinkLength);

                var line = new List<ThinkGeo.Core.Vertex>(link.PolyLine.Count);
                // Each WPF Point becomes a Vertex with the same X and Y, keeping the polyline's
                // order.
                line.AddRange(link.PolyLine.Select(point => new ThinkGeo.Core.Vertex(point.X, point.Y)));
                row.Add(new ThinkGeo.Core.LineShape(line));

                dataTable.Rows.Add(row.ToArray());
            }
            return dataTable;
        }
    }
}
