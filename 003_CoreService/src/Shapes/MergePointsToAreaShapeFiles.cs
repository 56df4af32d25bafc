/*
 * Merges one area shapefile with one point shapefile. Each output feature keeps an area's shape
 * and attributes and adds, for every numeric column of the point file, the sum of that column over
 * the points lying within the area. Initiate reads both schemas, appends the point file's numeric
 * columns (without the index column) to the area columns, and creates the output file. DoMerge
 * then loads all areas and passes them through SaveFeatures in committed batches. The failed-row
 * count from every commit is totalled and handed to FinalizeResult.
 */
namespace Core.Service.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Core.Common.Enumerations;
    using Core.Contract;
    using Core.Contract.Helpers;
    using Core.Contract.Properties;
    using ThinkGeo.Core;
    using IExporter = Core.Contract.IExporter;

    public class MergePointsToAreaShapeFiles : BaseMergeShapeFiles
    {
        private readonly string _areaShapeFilename;
        private readonly string _pointShapeFilename;
        private IEnumerable<FeatureSourceColumn> _secondFileColumns;

        public MergePointsToAreaShapeFiles(IExporter.MergeShapeFilesArgs args)
            : base(args)
        {
            // ClassFactory only builds this class when one Areas file and one Points file are
            // present, so both First calls find a match.
            _areaShapeFilename = Args.ShapeFiles.First(s => s.Value == VectorType.Areas).Key;
            _pointShapeFilename = Args.ShapeFiles.First(s => s.Value == VectorType.Points).Key;
        }

        /// <summary>
        /// Commits in batches of a tenth of the areas. With 250 areas the batch is Max(1, 25) = 25,
        /// so there are ten full commits plus one final commit of the remainder. With 5 areas, 5 /
        /// 10 = 0, so each area is committed on its own.
        /// </summary>
        private int SaveFeatures(ICollection<Feature> areaFeatures, ShapeFileFeatureLayer pointShapeFile)
        {
            int failedRows = 0;


            Dictionary<string, Dictionary<string, string>> valueStore = new Dictionary<string, Dictionary<string, string>>();

            ResultShapeFile.EditTools.BeginTransaction();
            int iteration = 0;

            EstimatTotalNumberofFeatures = areaFeatures.Count;

            foreach (Feature areaFeature in areaFeatures)
            {
                // A repeated area id throws from Dictionary.Add. So does a point column whose name
                // already exists among the area's attributes.
                valueStore.Add(areaFeature.Id, areaFeature.ColumnValues);

                Collection<Feature> intersectionFeatures =
                    pointShapeFile.QueryTools.GetFeaturesWithin(areaFeature.GetShape(), ReturningColumnsType.AllColumns);

                foreach (var keyValuePair in SummerizePointValues(intersectionFeatures.Select(f => f.ColumnValues).ToArray()))
                {
                    valueStore[areaFeature.Id].Add(keyValuePair.Key, keyValuePair.Value);
                }


                ResultShapeFile.EditTools.Add(new Feature(areaFeature.GetShape(), valueStore[areaFeature.Id]));

                iteration++;
                // Progress is the share of areas processed; after the first batch of 25 out of 250
                // it is 25 * 100 / 250 = 10.
                if (iteration >= Math.Max(1, EstimatTotalNumberofFeatures / 10))
                {
                    failedRows += ResultShapeFile.EditTools.CommitTransaction().TotalFailureCount;
                    ResultShapeFile.EditTools.BeginTransaction();
                    CurrentMergingId += iteration;
                    Progress = (int) (CurrentMergingId*100/EstimatTotalNumberofFeatures);
                    Worker.ReportProgress(Progress);
                    iteration = 0;
                }
            }

            // The final commit covers areas left over after the last full batch. Math.Max keeps
            // the division valid when there are no areas at all.
            failedRows += ResultShapeFile.EditTools.CommitTransaction().TotalFailureCount;
            CurrentMergingId += iteration;
            Progress = (int) (CurrentMergingId*100/Math.Max(1, EstimatTotalNumberofFeatures));
            Worker.ReportProgress(Progress);

            return failedRows;
        }

        /// <summary>
        /// Sums each selected point column over the given rows. A value that fails to parse adds 0,
        /// because TryParse sets the number to 0. With no points every column becomes "0". A row
        /// without the column throws KeyNotFoundException. Parsing and ToString both use the
        /// current culture.
        /// </summary>
        private Dictionary<string, string> SummerizePointValues(Dictionary<string, string>[] values)
        {
            var summerizedDictionary = new Dictionary<string, string>();
            foreach (string columnName in _secondFileColumns.Select(s => s.ColumnName))
            {
                var sum = 0.0;
                foreach (var value in values)
                {
                    double number;
                    double.TryParse(value[columnName], out number);
                    sum += number;
                }
                summerizedDictionary.Add(columnName, sum.ToString());
            }

            return summerizedDictionary;
        }

        /// <summary>
        /// The base call runs Initiate, so the output file exists before it is opened. All areas
        /// are read into memory and their file is closed before the point file is opened.
        /// </summary>
        protected override void DoMerge(object sender, DoWorkEventArgs e)
        {
            base.DoMerge(sender, e);

            ResultShapeFile.Open();

            ShapeFileFeatureLayer areaShapefile = ShapeFileHelper.Load(_areaShapeFilename, FileAccess.Read);
            areaShapefile.Open();
            var areaFeatures = areaShapefile.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns);
            areaShapefile.Close();

            ShapeFileFeatureLayer pointShapefile = ShapeFileHelper.Load(_pointShapeFilename, FileAccess.Read);
            pointShapefile.Open();
            int numberofFailedRows;
            try
            {
                numberofFailedRows = SaveFeatures(areaFeatures, pointShapefile);
            }
            finally
            {
                // If SaveFeatures threw partway through, the open batch is rolled back before the
                // files close. Batches already committed stay in the output.
                if (ResultShapeFile.EditTools.IsInTransaction)
                {
                    ResultShapeFile.EditTools.RollbackTransaction();
                }
                pointShapefile.Close();

                ResultShapeFile.Close();
            }
            // This merge never reports non-matching files, so a successful run returns an empty
            // list.
            e.Result = FinalizeResult(new List<string>(), numberofFailedRows);
        }

        protected override ShapeFileFeatureLayer Initiate()
        {
            ShapeFileFeatureLayer areaShapefile = ShapeFileHelper.Load(_areaShapeFilename, FileAccess.Read);
            areaShapefile.Open();
            ResultColumns = areaShapefile.QueryTools.GetColumns();
            ResultfileType = areaShapefile.GetShapeFileType();
            areaShapefile.Close();

            ShapeFileFeatureLayer pointShapefile = ShapeFileHelper.Load(_pointShapeFilename, FileAccess.Read);
            pointShapefile.Open();
            // Where is deferred, so this filter runs again each time _secondFileColumns is
            // enumerated, once per area in SummerizePointValues.
            _secondFileColumns = pointShapefile.QueryTools.GetColumns()
                                               .Where(
                                                      c =>
                                                      DataTypeHelper.IsNumericType(c.TypeName) &&
                                                      c.ColumnName != Settings.Default.IndexColumnName);
            pointShapefile.Close();

            _secondFileColumns.ToList().ForEach(c => ResultColumns.Add(c));


            var dbfColumns = CreateDbfColumns();
            // The output takes the area file's shape type; its columns are the area columns
            // followed by the summed point columns.
            ShapeFileFeatureLayer.CreateShapeFile(ResultfileType, Args.DestinationPath, dbfColumns, Encoding.UTF8,
                                                  OverwriteMode.DoNotOverwrite);

            return ShapeFileHelper.Load(Args.DestinationPath, FileAccess.ReadWrite);
        }
    }
}
