/*
 * Appends every feature of several shapefiles of one vector type into a single output whose layout
 * comes from the first file. A file whose shape type or columns differ from that layout is
 * skipped, and its quoted name is returned. Progress relies on an estimated total. Before each
 * file, the estimate assumes every remaining file has as many features as the current one; once
 * the file is done, that guess is removed again.
 */
namespace Core.Service.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Core.Contract;
    using Core.Contract.Helpers;
    using ThinkGeo.Core;
    using IExporter = Core.Contract.IExporter;

    public class MergeSimilarShapeFiles : BaseMergeShapeFiles
    {
        public MergeSimilarShapeFiles(IExporter.MergeShapeFilesArgs args)
            : base(args)
        {
        }

        /// <summary>
        /// Columns must match position by position in name and maximum length. Type names may
        /// differ only when both are numeric, so Double against Integer passes while String against
        /// Integer fails. A different column count fails at once.
        /// </summary>
        private static bool CompareShapeFileColumns(IList<FeatureSourceColumn> firstShapefileColumns,
                                                    IList<FeatureSourceColumn> secondShapefileColumns)
        {
            if (firstShapefileColumns.Count != secondShapefileColumns.Count)
            {
                return false;
            }

            for (int index = 0; index < firstShapefileColumns.Count; index++)
            {
                if (firstShapefileColumns[index].ColumnName != secondShapefileColumns[index].ColumnName ||
                    firstShapefileColumns[index].MaxLength != secondShapefileColumns[index].MaxLength)
                {
                    return false;
                }

                if (firstShapefileColumns[index].TypeName != secondShapefileColumns[index].TypeName &&
                    !(DataTypeHelper.IsNumericType(firstShapefileColumns[index].TypeName) &&
                      DataTypeHelper.IsNumericType(secondShapefileColumns[index].TypeName)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For file 1 of 3 with 100 features, the estimate grows by 100 + 2 * 100 = 300. A commit
        /// happens every 20 features, so the first report is 20 * 100 / 300 = 6. Afterwards 200 is
        /// removed, leaving the real 100 counted.
        /// </summary>
        private int SaveFeatures(int numberofFailedRows, ICollection<Feature> features, int currentFileIndex,
                                 int totalNumberOfFiles)
        {
            EstimatTotalNumberofFeatures += features.Count + ((totalNumberOfFiles - currentFileIndex) * features.Count);

            ResultShapeFile.EditTools.BeginTransaction();
            int iteration = 0;

            foreach (Feature feature in features)
            {
                ResultShapeFile.EditTools.Add(new Feature(feature.GetShape(), feature.ColumnValues));
                iteration++;
                if (iteration >= 20)
                {
                    numberofFailedRows += ResultShapeFile.EditTools.CommitTransaction().TotalFailureCount;
                    ResultShapeFile.EditTools.BeginTransaction();
                    CurrentMergingId += iteration;
                    Progress = (int) (CurrentMergingId * 100 / EstimatTotalNumberofFeatures);
                    Worker.ReportProgress(Progress);
                    iteration = 0;
                }


            }

            numberofFailedRows += ResultShapeFile.EditTools.CommitTransaction().TotalFailureCount;
            CurrentMergingId += iteration;
            Progress = (int) (CurrentMergingId * 100 / Math.Max(1, EstimatTotalNumberofFeatures));
            Worker.ReportProgress(Progress);

            // For the last file (totalNumberOfFiles - currentFileIndex) is zero, so there is no
            // guess to remove.
            if (currentFileIndex != totalNumberOfFiles)
            {
                EstimatTotalNumberofFeatures -= (totalNumberOfFiles - currentFileIndex) * features.Count;
            }

            return numberofFailedRows;
        }


        protected override void DoMerge(object sender, DoWorkEventArgs e)
        {
            base.DoMerge(sender, e);

            ResultShapeFile.Open();
            List<string> notMatchingFiles = new List<string>();

            int numberofFailedRows = 0;
            int currentFileIndex = 0;

            try
            {
                // Initiate took the layout from the first key, so that file matches itself and is
                // merged like the rest.
                foreach (string filename in Args.ShapeFiles.Keys)
                {
                    ShapeFileFeatureLayer shapefile = ShapeFileHelper.Load(filename, FileAccess.Read);
                    shapefile.Open();

                    try
                    {
                        if (shapefile.GetShapeFileType() == ResultfileType &&
                            CompareShapeFileColumns(ResultColumns, shapefile.QueryTools.GetColumns()))
                        {
                            var features = shapefile.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns);
                            // The index is incremented before the call, so files are numbered from
                            // 1.
                            numberofFailedRows = SaveFeatures(numberofFailedRows, features, ++currentFileIndex,
                                                              Args.ShapeFiles.Count);
                        }
                        else
                        {
                            // A skipped file still moves progress on by its feature count, using
                            // the same add-then-remove estimate as SaveFeatures.
                            long count = shapefile.QueryTools.GetCount();
                            EstimatTotalNumberofFeatures += count;
                            EstimatTotalNumberofFeatures += (Args.ShapeFiles.Count - (++currentFileIndex))*count;
                            CurrentMergingId += count;
                            Progress = (int) (CurrentMergingId*100/Math.Max(1, EstimatTotalNumberofFeatures));
                            Worker.ReportProgress(Progress);
                            EstimatTotalNumberofFeatures -= (Args.ShapeFiles.Count - currentFileIndex)*count;

                            // The name is wrapped in single quotes, for example 'roads'.
                            notMatchingFiles.Add(string.Format("{0}{1}{0}", '\'', Path.GetFileNameWithoutExtension(filename)));
                        }
                    }
                    finally
                    {
                        shapefile.Close();
                    }
                }
            }
            finally
            {
                // The output is closed even when a file throws. FinalizeResult runs only when
                // every file succeeded.
                ResultShapeFile.Close();
            }
            e.Result = FinalizeResult(notMatchingFiles, numberofFailedRows);
        }

        protected override ShapeFileFeatureLayer Initiate()
        {
            string filename = Args.ShapeFiles.First().Key;
            ShapeFileFeatureLayer firstFile = ShapeFileHelper.Load(filename, FileAccess.Read);
            firstFile.Open();
            ResultColumns = firstFile.QueryTools.GetColumns();
            ResultfileType = firstFile.GetShapeFileType();
            firstFile.Close();

            var dbfColumns = CreateDbfColumns();
            ShapeFileFeatureLayer.CreateShapeFile(ResultfileType, Args.DestinationPath, dbfColumns, Encoding.UTF8,
                                                  OverwriteMode.DoNotOverwrite);

            return ShapeFileHelper.Load(Args.DestinationPath, FileAccess.ReadWrite);
        }
    }
}
