/*
 * Exports a feature collection to a delimited text file on a background worker. The file gets a
 * header row of column names, then one row per feature projected from the internal to the external
 * projection. The delimiter is fixed at construction, and the collection is kept in a field so the
 * header and row writers can read its columns. Progress and completion go through the worker
 * service, which is disposed when a run completes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Extensions;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Mvvm;
using Core.Contract.Params;
using Core.Contract.Properties;
using IExporter = Core.Contract.IExporter;
using ThinkGeo.Core;

namespace Core.Service.Exporters
{
    public class TextFileExporter : ITextFileExporter
    {
        #region Properties and constructor

        private readonly char _delimeter;
        private readonly IBackgroundWorkerService _worker;

        private FeatureCollection _features;

        /// <summary>
        /// The private constructor only resolves the worker; public construction always goes
        /// through the delimiter overload.
        /// </summary>
        private TextFileExporter()
        {
            _worker = AutofacDependencyInjector.ResolveService<IBackgroundWorkerService>();
        }

        public TextFileExporter(TextDelimeter delimeter) :
            this()
        {
            // Only Comma and Tab set a character; any other value leaves the field at its default
            // char.
            switch (delimeter)
            {
                case TextDelimeter.Comma:
                    _delimeter = ',';
                    break;
                case TextDelimeter.Tab:
                    _delimeter = '\t';
                    break;
            }
        }

        #endregion

        #region Methods

        public event EventHandler<IExporter.ExporterCompletedArgs> Completed;

        public event EventHandler ProgressChanged;

        public int Progress { get; set; }

        public long StartTimeTicks { get; set; }

        public void Cancel()
        {
            _worker.CancelAsync();
        }

        public void Export(IExporter.ExporterArgs args)
        {
            _worker.RunWorkerAsync(args,
                WorkerDoWork,
                (s, e) => ProgressChanged?.Invoke(this, new EventArgs()),
                WorkerRunWorkerCompleted, true);
        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            var arguments = (IExporter.ExporterArgs)e.Argument;
            // Stored before writing because WriteHeader and WriteRow read the column list from
            // this field.
            _features = arguments.Features;
            var path = arguments.FilePath;
            StartTimeTicks = DateTime.Now.Ticks;

            // Always overwrites; the writer is closed on completion, cancel or exception.
            using (var sw = new StreamWriter(path, false))
            {
                WriteHeader(sw);
                var recordCount = 0;

                foreach (var f in _features)
                {
                    // Cancel returns from inside the using block, so the file is closed with the
                    // rows written so far and no result is set.
                    if ((sender as BackgroundWorker)?.CancellationPending == true)
                    {
                        return;
                    }

                    // Features are projected one at a time as they are written.
                    var feature = f.Project(new ProjectionArgs(arguments.InternalProjection, arguments.ExternalProjection));

                    WriteRow(sw, feature);

                    recordCount++;

                    // For example, after 3 of 8 features Progress is 37.
                    Progress = (recordCount * 100) / arguments.Features.Count;

                    _worker.ReportProgress(Progress);
                }

                sw.Close();
            }

            e.Result = path;
        }

        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                _worker.Dispose();
                throw e.Error;
            }

            if (e.Result  != null &&
                Completed != null)
            {
                Progress = 100;
                Completed(this, new IExporter.ExporterCompletedArgs((string)e.Result));
            }
            _worker.Dispose();
        }

        private void WriteHeader(TextWriter csvWriter)
        {
            foreach (var column in _features.Columns)
            {
                // Header names are separated by the delimiter plus a space, with none after the
                // last name, and names are not quoted.
                csvWriter.Write(column.ColumnName + (_features.Columns.Last() != column ? _delimeter + " " : ""));
            }
            csvWriter.Write(csvWriter.NewLine);
        }

        private void WriteRow(TextWriter csvWriter, Feature feature)
        {
            var recordCount = 0;

            // Values are written in the order the feature's dictionary enumerates them.
            foreach (var columnValue in feature.ColumnValues)
            {
                var valueString = columnValue.Value;
                // Values holding the delimiter are wrapped in quotes; quotes inside such a value are
                // doubled.
                if (valueString.Contains(_delimeter))
                {
                    // With a comma delimiter, a,"b becomes "a,""b"; a value holding quotes but no
                    // delimiter is written unchanged.
                    valueString = "\"" + valueString.Replace("\"", "\"\"") + "\"";
                }
                csvWriter.Write(valueString);

                // A delimiter follows each value until Columns.Count - 1 have been written, so
                // with 3 columns it follows the first two values only.
                if (recordCount++ < _features.Columns.Count - 1)
                {
                    csvWriter.Write(_delimeter);
                }
            }
            csvWriter.Write(csvWriter.NewLine);
        }

        #endregion
    }
}
