/*
 * Collects CSV rows that break down each origin's accessibility score and writes them in numbered
 * files under a root folder. Each Write adds one row per accessibility item. Origin columns are
 * filled on its first row only and left empty on the rows after it. When the buffer passes the
 * line limit, it is written to the next file and reset to just the header. Finish must be called
 * to write the last partial batch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Service.Spitfire.PTAL
{
    public class ExportPTALMetaData : IExportPTALMetaData
    {
        private readonly List<string> _csvItems;

        private readonly string _fileName;

        private readonly string _header;

        private readonly int _maxNumberOfLineInCSV;

        private readonly string _rootFolder;

        /// <summary>
        /// This counter is incremented before each write, so the first file ends in -01. D2 pads to
        /// two digits, and the hundredth file gets three.
        /// </summary>
        private int _csvPacketCount;

        public ExportPTALMetaData(string rootFolder, string name, int maxNumberOfLineInCSV = 100_000)
        {
            _fileName = name;
            _maxNumberOfLineInCSV = maxNumberOfLineInCSV;
            _rootFolder = rootFolder;
            Directory.CreateDirectory(_rootFolder);
            _header =
                  "OriginId, OriginX, OriginY, TotalAccessibilityIndex, PTAL, Services, Stop, Frequency, Route, Distance, WalkTime, Weight, SWT, Access, EDF, AccessibilityIndex";
            // The header sits in the buffer, so it counts toward the line limit.
            _csvItems = new List<string>(_maxNumberOfLineInCSV) { _header };
        }

        private void WriteIntoCSV()
        {
            _csvPacketCount++;
            // WriteAllLines overwrites any file that already has this name.
            File.WriteAllLines($@"{_rootFolder}/{_fileName}-{_csvPacketCount:D2}.csv", _csvItems);
            _csvItems.Clear();
            _csvItems.Add(_header);
        }

        /// <summary>
        /// This writes unconditionally, so a Finish with no new rows still produces a file holding
        /// only the header. A second Finish produces another such file.
        /// </summary>
        public void Finish()
        {
            WriteIntoCSV();
        }

        public void Write(PTALExportItem ptalExportItem)
        {
            var first = true;

            // The origin id is written with its sign flipped.
            var originString = $"{-ptalExportItem.Origin.Id}," +
                               $"{ptalExportItem.Origin.XCoord}," +
                               $"{ptalExportItem.Origin.YCoord}," +
                               $"{ptalExportItem.TotalAccessibilityIndex:F2}," +
                               $"{ptalExportItem.PTAL}";

            // The origin part has five fields and four commas, so blanking is ",,,,". With the
            // separator that follows, it gives five empty columns that keep later rows aligned.
            var blanking = Enumerable.Repeat(",", originString.Count(s => s == ',')).Aggregate((s,t) => s + t);

            // An origin with no items still gets one row, holding only its origin columns.
            if (ptalExportItem.AccessibilityIndexItems.Keys.Count == 0)
            {
                _csvItems.Add(originString);
            }
            foreach (var key in ptalExportItem.AccessibilityIndexItems.Keys)
            {
                var firstInGroup = true;

                for (var i = 0; i < ptalExportItem.AccessibilityIndexItems[key].Count; i++)
                {
                    var accessibilityIndexItem = ptalExportItem
                        .AccessibilityIndexItems[key][i];

                    // The Services column shows the vehicle type only on the first row of each key
                    // group.
                    _csvItems.Add((first ? originString : blanking) + "," +
                                  (firstInGroup ? accessibilityIndexItem.VehicleType.ToString() : "") + "," +
                                  accessibilityIndexItem.Stop.Code + "," +
                                  $"{accessibilityIndexItem.StopFrequency}," +
                                  $"{accessibilityIndexItem.RouteHeaderId}," +
                                  $"{accessibilityIndexItem.Distance:F2}," +
                                  $"{accessibilityIndexItem.WalkTime:F2}," +
                                  $"{accessibilityIndexItem.Weight:F1}," +
                                  $"{accessibilityIndexItem.SWT:F2}," +
                                  $"{accessibilityIndexItem.TotalAccessTime:F2}," +
                                  $"{accessibilityIndexItem.EDF:F2}," +
                                  $"{accessibilityIndexItem.AccessibilityIndex:F2}");
                    firstInGroup = false;
                    first = false;
                }
            }

            // The limit is checked only after a whole origin has been added. An origin's rows are
            // never split across files, but a file can exceed the limit by up to one origin's
            // rows.
            if (_csvItems.Count > _maxNumberOfLineInCSV)
            {
                WriteIntoCSV();
            }
        }
    }
}
