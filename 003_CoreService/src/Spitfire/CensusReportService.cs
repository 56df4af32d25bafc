using Basemap.IO.Core.Extensions;
using Core.Common.Enumerations;
using Core.Common.Extensions;
using Core.Contract;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Demographic;
using Core.Contract.Spitfire.ObservableObjects;
using PointMap.Helpers;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ThinkGeo.Core;
using PointShape = ThinkGeo.Core.PointShape;
using Microsoft.SqlServer.Types;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// Census reports: census values shared out to the origins inside each census area (areas
    /// with no origin get a dummy origin), the origins' costs from a result, and from those the
    /// report per time band, the contour points per destination and their CSV files. Costs are
    /// the results' TotalJourneyTime.
    /// </summary>
    public class CensusReportService : BaseService
    {
        /// <summary>
        /// Keyed by OriginId (dummy origins count down from int.MaxValue). Each origin gets each
        /// selected field's area value in proportion to its WeightFactor within the area, under
        /// the field's FieldN key as (census field name, value); values equal to ignoreValue are
        /// skipped. An origin inside two areas belongs to the first. TotalCost starts at
        /// ignoreValue.
        /// </summary>
        public async Task<Dictionary<int?, CensusOriginContract>> MapCensusAreaToOrigin(IList<CensusFieldInfo> selectedFields, int originHeaderId, int ignoreValue, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                var censusHeaderId = selectedFields.First().CensusHeaderId;
                List<GARLELIO.Services.Data.Entities.Census> censuses;
                List<GARLELIO.Services.Data.Entities.Origin> origins;
                using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    censuses = dbContext.Censuses.AsNoTracking().Where(c => c.CensusHeaderId == censusHeaderId).ToList();
                    origins = dbContext.Origins.AsNoTracking().Where(o => o.OriginHeaderId == originHeaderId).ToList();
                }

                var unassigned = origins.Where(o => o.XCoord.HasValue && o.YCoord.HasValue).ToList();
                var areas = new List<(GARLELIO.Services.Data.Entities.Census census, CensusAreaContract area)>();
                foreach (var census in censuses.WithCancellation(cancellationToken))
                {
                    var area = new CensusAreaContract { LocationGeometry = census.LocationString.ToSqlGeometry() };
                    if (!area.LocationGeometry.IsNull)
                    {
                        var inside = unassigned.Where(o => area.LocationGeometry.STContains(SqlGeometry.Point(o.XCoord.Value, o.YCoord.Value, area.LocationGeometry.STSrid.Value)).IsTrue).ToList();
                        inside.ForEach(o => unassigned.Remove(o));
                        area.Origins.AddRange(inside.Select(o => new CensusOriginContract
                        {
                            OriginId = o.OriginId,
                            OriginHeaderId = o.OriginHeaderId,
                            Name = o.Name,
                            XCoord = o.XCoord.Value,
                            YCoord = o.YCoord.Value,
                            WeightFactor = o.WeightFactor ?? 1,
                            TotalCost = ignoreValue
                        }));
                    }
                    areas.Add((census, area));
                }

                CensusReportDummyOriginsHelper.AddDummyOriginToEmptyCensus(areas.Select(a => a.area).ToList(), ignoreValue, cancellationToken);

                var result = new Dictionary<int?, CensusOriginContract>();
                foreach (var (census, area) in areas.WithCancellation(cancellationToken))
                {
                    var totalWeight = area.Origins.Sum(o => o.WeightFactor);
                    foreach (var origin in area.Origins)
                    {
                        origin.CensusId = census.CensusId;
                        foreach (var field in selectedFields)
                        {
                            var value = Convert.ToDouble(PropertyReflectionHelper.GetPropValue(census, field.FieldName));
                            if (value != ignoreValue)
                            {
                                origin.Fields[field.FieldName] = new Pair<string, double>(field.CensusName, totalWeight == 0 ? 0 : value * origin.WeightFactor / totalWeight);
                            }
                        }
                        result[origin.OriginId] = origin;
                    }
                }
                return result;
            }, cancellationToken);
        }

        /// <summary>
        /// Points with Z = cost for every destination of the result, keyed by DestinationId: the
        /// origins (dummy origins estimated from their real neighbours, no farther than
        /// maxDummyDistance) whose cost is valid and at most the catchment.
        /// </summary>
        public Dictionary<int, List<PointShape>> CreateContour(Dictionary<int?, CensusOriginContract> originWithCensusInfo, double catchment, int resultHeaderId, int destinationHeaderId, int ignoreValue, double maxDummyDistance, CancellationToken cancellationToken = default)
        {
            var contours = new Dictionary<int, List<PointShape>>();
            foreach (var destination in LoadCosts(resultHeaderId, destinationHeaderId, ignoreValue).GroupBy(c => c.DestinationId).OrderBy(g => g.Key).WithCancellation(cancellationToken))
            {
                var costs = destination.GroupBy(c => c.OriginId).ToDictionary(g => g.Key, g => g.Min(c => c.Cost));
                foreach (var origin in originWithCensusInfo.Values.Where(o => !o.IsDummy))
                {
                    origin.TotalCost = costs.TryGetValue(origin.OriginId, out var cost) ? cost : ignoreValue;
                }
                CensusReportDummyOriginsHelper.CalculateAccessTimeOfDummyOrigins(originWithCensusInfo, ignoreValue, (int)Math.Min(maxDummyDistance, int.MaxValue), cancellationToken);
                contours[destination.Key] = originWithCensusInfo.Values
                    .Where(o => o.TotalCost != ignoreValue && o.TotalCost <= catchment)
                    .Select(o => new PointShape(o.XCoord, o.YCoord) { Z = o.TotalCost })
                    .ToList();
            }
            return contours;
        }

        /// <summary>
        /// One line per origin: its id, name, place, dummy flag, census area, cost and the value
        /// of each census field, under a line naming the calculation mode.
        /// </summary>
        public StringBuilder CencusToOriginCsv(Dictionary<int?, CensusOriginContract> censusOrigins, CalculationMode calculationMode, bool isDistanceCalculation, CancellationToken cancellationToken = default)
        {
            var fieldKeys = censusOrigins.Values.SelectMany(o => o.Fields.Keys).Distinct().OrderBy(k => int.TryParse(k.Replace("Field", ""), out var n) ? n : int.MaxValue).ToList();
            var fieldNames = fieldKeys.Select(k => censusOrigins.Values.Select(o => o.Fields.TryGetValue(k, out var p) ? p.Key : null).First(n => n != null));
            var csv = new StringBuilder();
            csv.AppendLine($"Calculation Mode: {calculationMode}");
            csv.AppendLine(string.Join(",", new[] { "OriginId", "Name", "XCoord", "YCoord", "IsDummy", "CensusId", isDistanceCalculation ? "Distance" : "Time(Minutes)" }.Concat(fieldNames.Select(CsvText))));
            foreach (var origin in censusOrigins.Values.OrderBy(o => o.OriginId).WithCancellation(cancellationToken))
            {
                csv.AppendLine(string.Join(",", new[] { origin.OriginId.ToString(), CsvText(origin.Name), Number(origin.XCoord), Number(origin.YCoord), origin.IsDummy.ToString(), origin.CensusId.ToString(), Number(origin.TotalCost) }
                    .Concat(fieldKeys.Select(k => origin.Fields.TryGetValue(k, out var p) ? Number(p.Value) : ""))));
            }
            return csv;
        }

        /// <summary>
        /// The points of CreateContour, one line per point: destination, X, Y and cost.
        /// </summary>
        public StringBuilder ContourPointsByDestinationAsCsv(Dictionary<int, List<PointShape>> points, CancellationToken cancellationToken = default)
        {
            var csv = new StringBuilder();
            csv.AppendLine("DestinationId,XCoord,YCoord,Value");
            foreach (var destination in points.OrderBy(p => p.Key).WithCancellation(cancellationToken))
            {
                foreach (var point in destination.Value)
                {
                    csv.AppendLine($"{destination.Key},{Number(point.X)},{Number(point.Y)},{Number(point.Z)}");
                }
            }
            return csv;
        }

        /// <summary>
        /// Sets each origin's cost from the report's result (the nearest destination, or for
        /// OriginToAllDestinations the farthest, unreached if any is unreached), estimates the
        /// dummy origins from their four nearest real origins, and writes the report to
        /// Filename: for each time band [From, To) the sum of each selected census field over the
        /// origins reached in it, then the unreached and total rows, then the per-area sums
        /// reached within the last band. HTML for OutputReportOptions.HTML, else an .xls workbook.
        /// CencusToOriginFilename, when set, also gets the origin CSV.
        /// </summary>
        public void GenerateReport(Dictionary<int?, CensusOriginContract> originWithCensusInfo, DemographicReportArgs demographicReportArgs, CancellationToken cancellationToken = default)
        {
            var header = demographicReportArgs.ResultHeaderContract;
            var ignoreValue = header.IgnoreValue;
            var allDestinations = demographicReportArgs.CalculationMode == CalculationMode.OriginToAllDestinations;
            var costs = LoadCosts(header.HeaderId, header.DestinationHeaderId, ignoreValue).GroupBy(c => c.OriginId)
                .ToDictionary(g => g.Key, g => allDestinations
                    ? (g.Any(c => c.Cost == ignoreValue) ? ignoreValue : g.Max(c => c.Cost))
                    : (g.Any(c => c.Cost != ignoreValue) ? g.Where(c => c.Cost != ignoreValue).Min(c => c.Cost) : ignoreValue));
            foreach (var origin in originWithCensusInfo.Values.Where(o => !o.IsDummy))
            {
                origin.TotalCost = costs.TryGetValue(origin.OriginId, out var cost) ? cost : ignoreValue;
            }
            CensusReportDummyOriginsHelper.CalculateAccessTimeOfDummyOrigins(originWithCensusInfo, ignoreValue, int.MaxValue, cancellationToken);

            var fields = demographicReportArgs.CensusFieldNames.Where(f => f.IsSelected).Select(f => f.Item).ToList();
            var bands = (demographicReportArgs.DemographicReportTimeArgses ?? new System.Collections.ObjectModel.ObservableCollection<DemographicReportTimeArgs>()).ToList();
            double Sum(IEnumerable<CensusOriginContract> origins, CensusFieldInfo field) =>
                origins.Sum(o => o.Fields.TryGetValue(field.FieldName, out var p) ? p.Value : 0);
            var reached = originWithCensusInfo.Values.Where(o => o.TotalCost != ignoreValue).ToList();

            var rows = new List<List<string>> { new List<string> { "Time band" }.Concat(fields.Select(f => f.CensusName)).ToList() };
            foreach (var band in bands.WithCancellation(cancellationToken))
            {
                var inBand = reached.Where(o => o.TotalCost >= band.FromTime && o.TotalCost < band.ToTime).ToList();
                rows.Add(new List<string> { $"{Number(band.FromTime)} - {Number(band.ToTime)}" }.Concat(fields.Select(f => Number(Sum(inBand, f)))).ToList());
            }
            rows.Add(new List<string> { "Not reached" }.Concat(fields.Select(f => Number(Sum(originWithCensusInfo.Values.Where(o => o.TotalCost == ignoreValue), f)))).ToList());
            rows.Add(new List<string> { "Total" }.Concat(fields.Select(f => Number(Sum(originWithCensusInfo.Values, f)))).ToList());

            var limit = bands.Any() ? bands.Max(b => b.ToTime) : double.MaxValue;
            var perArea = originWithCensusInfo.Values.GroupBy(o => o.CensusId).OrderBy(g => g.Key)
                .Select(g => new PerAreaReportResult { AreaName = g.Key.ToString(), Values = fields.Select(f => Sum(g.Where(o => o.TotalCost != ignoreValue && o.TotalCost < limit), f)).ToList() })
                .ToList();
            rows.Add(new List<string>());
            rows.Add(new List<string> { $"Census area (reached within {Number(limit)})" }.Concat(fields.Select(f => f.CensusName)).ToList());
            rows.AddRange(perArea.Select(a => new List<string> { a.AreaName }.Concat(a.Values.Select(Number)).ToList()));

            var metaData = new List<string>
            {
                $"Result: {header.Name}",
                $"Origins: {header.OriginHeaderName}",
                $"Destinations: {header.DestinationHeaderName}",
                $"Calculation mode: {demographicReportArgs.CalculationMode}",
                $"Ignore value: {ignoreValue}"
            };
            if (demographicReportArgs.OutputReportOption == OutputReportOptions.HTML)
            {
                WriteHtml(demographicReportArgs.Filename, rows, metaData, demographicReportArgs.OpenReport);
            }
            else
            {
                new CensusExcelReportService(demographicReportArgs.Filename, demographicReportArgs.OpenReport, metaData).CreateExcelFile("Report", rows, cancellationToken);
            }
            if (!string.IsNullOrEmpty(demographicReportArgs.CencusToOriginFilename))
            {
                File.WriteAllText(demographicReportArgs.CencusToOriginFilename, CencusToOriginCsv(originWithCensusInfo, demographicReportArgs.CalculationMode, false, cancellationToken).ToString());
            }
        }

        private static void WriteHtml(string fileName, List<List<string>> rows, List<string> metaData, bool openFile)
        {
            var html = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Demographic report</title></head><body>\n<table border=\"1\">\n");
            foreach (var row in rows)
            {
                html.Append("<tr>").Append(string.Concat(row.Select(c => $"<td>{WebUtility.HtmlEncode(c)}</td>"))).Append("</tr>\n");
            }
            html.Append("</table>\n<h3>Report's Options</h3>\n<ul>\n").Append(string.Concat(metaData.Select(m => $"<li>{WebUtility.HtmlEncode(m)}</li>\n"))).Append("</ul>\n</body></html>\n");
            File.WriteAllText(fileName, html.ToString());
            if (openFile)
            {
                Process.Start(fileName);
            }
        }

        /// <summary>
        /// (origin, destination, cost) of every result row of the header; a missing time is the
        /// ignore value.
        /// </summary>
        private List<(int OriginId, int DestinationId, double Cost)> LoadCosts(int resultHeaderId, int destinationHeaderId, int ignoreValue)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.Results.AsNoTracking()
                    .Where(r => r.ResultHeaderId == resultHeaderId && r.DestinationHeaderId == destinationHeaderId && r.OriginId != null && r.DestinationId != null)
                    .Select(r => new { r.OriginId, r.DestinationId, r.TotalJourneyTime })
                    .ToList()
                    .Select(r => (r.OriginId.Value, r.DestinationId.Value, r.TotalJourneyTime ?? ignoreValue))
                    .ToList();
            }
        }

        private static string Number(double value) => value.ToString(CultureInfo.InvariantCulture);

        private static string CsvText(string text) => text == null ? "" : text.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
    }
}
