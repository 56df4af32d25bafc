/*
 * Runs a shapefile merge on a background worker and reports the outcome through the Completed
 * event. ClassFactory picks a subclass from the vector types of the input files. Merge starts the
 * worker with DoMerge, whose base part records the start time and calls Initiate to create the
 * output file; the subclass then writes the features and ends with FinalizeResult. Subclasses
 * share Args, the result columns and shape type, and the progress counters CurrentMergingId and
 * EstimatTotalNumberofFeatures.
 */
namespace Core.Service.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Core.Common;
    using Core.Common.Enumerations;
    using Core.Contract;
    using Core.Contract.Helpers;
    using Core.Contract.Interfaces;
    using Core.Contract.Interfaces.Mvvm;
    using Core.Contract.Properties;
    using ThinkGeo.Core;
    using IExporter = Core.Contract.IExporter;

    public class BaseMergeShapeFiles : IMergeShapeFiles, IDataProcessor
    {
        protected IExporter.MergeShapeFilesArgs Args;
        protected long CurrentMergingId;

        protected long EstimatTotalNumberofFeatures;
        protected Collection<FeatureSourceColumn> ResultColumns;
        protected ShapeFileType ResultfileType;
        protected ShapeFileFeatureLayer ResultShapeFile;

        protected IBackgroundWorkerService Worker { get; private set; }

        public BaseMergeShapeFiles(IExporter.MergeShapeFilesArgs args)
        {
            Worker = AutofacDependencyInjector.ResolveService<IBackgroundWorkerService>();

            Args = args;
        }

        /// <summary>
        /// Progress is set to 100 and Completed is raised only when there are subscribers and
        /// either an error or a non-null result. The worker is disposed after every run either way.
        /// </summary>
        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Completed != null)
            {
                Progress = 100;

                if (e.Error != null)
                {
                    // On failure the handler receives an empty file list together with the
                    // exception.
                    Completed.Invoke(this, new IExporter.MergeShapeFilesCompletedArgs(new string[0], e.Error));
                }
                else if (e.Result != null)
                {
                    Completed.Invoke(this, new IExporter.MergeShapeFilesCompletedArgs((string[]) e.Result, e.Error));
                }
            }

            Worker.Dispose();
        }


        /// <summary>
        /// Builds one DBF column per entry of ResultColumns, keeping its name and maximum length;
        /// numeric columns get 2 decimal places and all others 0. ResultColumns must already be set
        /// by Initiate.
        /// </summary>
        protected virtual IEnumerable<DbfColumn> CreateDbfColumns()
        {
            Collection<DbfColumn> resultingColumns = new Collection<DbfColumn>();
            foreach (FeatureSourceColumn column in ResultColumns)
            {
                DbfColumnType dbfColumnType = DataTypeHelper.ToDbfColumnType(column.TypeName);
                DbfColumn tempColumn = new DbfColumn(column.ColumnName, dbfColumnType, column.MaxLength,
                                                     dbfColumnType == DbfColumnType.Number ? 2 : 0);
                resultingColumns.Add(tempColumn);
            }

            return resultingColumns;
        }

        protected virtual void DoMerge(object sender, DoWorkEventArgs e)
        {
            // The start time is taken before Initiate, so it includes the time spent creating the
            // output file.
            StartTimeTicks = DateTime.Now.Ticks;
            ResultShapeFile = Initiate();
        }

        /// <summary>
        /// The record id column is rebuilt before the failure check, so the output file gets its
        /// index even when the merge then throws. For example, 3 failed rows throw "3 failed"
        /// instead of returning the list of non-matching files.
        /// </summary>
        protected string[] FinalizeResult(List<string> notMatchingFiles, int numberofFailedRows)
        {
            ShapeFileFeatureLayer.BuildRecordIdColumn(Args.DestinationPath,
                                                      Settings.Default.IndexColumnName,
                                                      BuildRecordIdMode.Rebuild);
            if (numberofFailedRows > 0)
            {
                throw new Exception(string.Format("{0} failed", numberofFailedRows));
            }

            return notMatchingFiles.ToArray();
        }

        /// <summary>
        /// The base class defines no output layout, so Merge on an instance that ClassFactory
        /// returned unchanged throws here on the worker.
        /// </summary>
        protected virtual ShapeFileFeatureLayer Initiate()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Exactly two files with one Areas and one Points gives the points-to-area merge. Files
        /// that all share one vector type, including a single file, give the similar merge. Any
        /// other mix, such as Areas, Lines and Points, returns this base instance.
        /// </summary>
        public BaseMergeShapeFiles ClassFactory()
        {
            if (Args.ShapeFiles.Count == 2 &
                Args.ShapeFiles.Any(s => s.Value == VectorType.Areas))
            {
                if (Args.ShapeFiles.Any(s => s.Value == VectorType.Points))
                {
                    return new MergePointsToAreaShapeFiles(Args);
                }
            }

            if (Args.ShapeFiles.GroupBy(s => s.Value).Count() == 1)
            {
                return new MergeSimilarShapeFiles(Args);
            }

            return this;
        }

        public event EventHandler<IExporter.MergeShapeFilesCompletedArgs> Completed;
        public event EventHandler ProgressChanged;
        public int Progress { get; set; }
        public long StartTimeTicks { get; set; }

        public void Merge()
        {
            // Every progress report from the worker is forwarded as ProgressChanged.
            Worker.RunWorkerAsync(DoMerge, (s, e) => { ProgressChanged.Invoke(this, new EventArgs()); }, WorkerRunWorkerCompleted, true);
        }
    }
}
