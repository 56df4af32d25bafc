/*
 * Prepares a road import from a line shapefile. The constructor loads the file, rejects any
 * geometry other than lines, reads up to 20 rows into PreviewRows and sorts their columns into
 * all, numeric and string lists. It then picks default column choices from the column names. Every
 * option is a property that raises change notice only when its value really changes, so bound
 * views are not refreshed for nothing. The order of calls is fixed: the column lists must be
 * filled before MatchUpColumns reads them, and setting the direction column also changes the
 * visibility reported for the direction mapper grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using Basemap.IO.Contract;
using Basemap.IO.Contract.GMLRoad;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.Helpers;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Point = ThinkGeo.Core.Point;

namespace Core.Contract.ImportingSources
{
    /// <summary>
    /// Holds the column choices for one road import. The speed modes are car (SelectedCarSpeed plus
    /// Car2 to Car6), cycle and walk. Each mode has a forward column, a both-directions flag and a
    /// reverse column, and the constructor turns every flag on.
    /// </summary>
    public class RoadImporterSource : ImportingSource
    {
        /// <summary>
        /// Path of the shapefile; the constructor also derives Name from it.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Opened and closed inside FillPreviewRows, so after construction the layer is held
        /// closed.
        /// </summary>
        private ThinkGeo.Core.ShapeFileFeatureLayer shapeFile;
        private string name;
        private string description;
        private bool makeActivate;
        /// <summary>
        /// The three column lists stay null until PopulateColumns runs, and stay null if loading
        /// the file failed; each list starts with an empty entry.
        /// </summary>
        private IEnumerable<string> allColumns;
        private IEnumerable<string> numbericColumns;
        private IEnumerable<string> stringColumns;
        private ObservableCollection<RoadTypeContract> roadTypes;
        /// <summary>
        /// Pairs a source value with a road type; the constructor creates it empty.
        /// </summary>
        private ObservableCollection<Pair<string, RoadTypeContract>> roadTypeMapper;
        /// <summary>
        /// Pairs a source value with a RoadDirection; it also starts empty and is shown only while
        /// a direction column is selected.
        /// </summary>
        private ObservableCollection<Pair<string, RoadDirection>> directionMapper;
        private string selectedCodeColumn;
        /// <summary>
        /// The Privose fields are exposed as properties but are not set anywhere in this class.
        /// </summary>
        private string privoseSelectedCodeColumn;
        private string selectedDirectionColumn;
        private string privoseSelectedDirectionColumn;
        private string selectedNameColumn;
        /// <summary>
        /// The car speed group: a forward column, a flag that starts true, and a reverse column.
        /// Only the forward column is picked automatically by MatchUpColumns.
        /// </summary>
        private string selectedCarSpeed;
        private bool carSpeedBothDirectionChecked;
        private string selectedReverseCarSpeed;
        private string selectedCar2;
        private bool car2BothDirectionChecked;
        private string selectedRevCar2;
        private string selectedCar3;
        private bool car3BothDirectionChecked;
        private string selectedRevCar3;
        private string selectedCar4;
        private bool car4BothDirectionChecked;
        private string selectedRevCar4;
        private string selectedCar5;
        private bool car5BothDirectionChecked;
        private string selectedRevCar5;
        private string selectedCar6;
        private bool car6BothDirectionChecked;
        private string selectedRevCar6;
        private string selectedCycleSpeed;
        private bool cycleSpeedBothDirectionChecked;
        private string selectedReverseCycleSpeed;
        private string selectedWalkSpeed;
        private bool walkSpeedBothDirectionChecked;
        private string selectedReverseWalkSpeed;
        private string selectedRoadLinkId;
        private string selectedNumberColumn;

        public string FileName
        {
            get { return fileName; }
            set
            {
                // Ordinal comparison means a change of case alone, such as "Roads" to "roads",
                // counts as a change and raises notice.
                if (string.Equals(fileName, value, StringComparison.Ordinal))
                {
                    return;
                }
                fileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        public ThinkGeo.Core.ShapeFileFeatureLayer ShapeFile
        {
            get { return shapeFile; }
            set
            {
                // The static Equals tests references unless the layer type overrides Equals, so a
                // newly loaded layer always raises notice.
                if (Equals(shapeFile, value))
                {
                    return;
                }
                shapeFile = value;
                OnPropertyChanged(nameof(ShapeFile));
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal))
                {
                    return;
                }
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public bool MakeActivate
        {
            get { return makeActivate; }
            set
            {
                if (makeActivate == value)
                {
                    return;
                }
                makeActivate = value;
                OnPropertyChanged(nameof(MakeActivate));
            }
        }

        public IEnumerable<string> AllColumns
        {
            get { return allColumns; }
            set
            {
                // List<string> does not override Equals, so each new list from PopulateColumns
                // raises notice even when it holds the same names as before.
                if (Equals(AllColumns, value))
                {
                    return;
                }
                allColumns = value;
                OnPropertyChanged(nameof(AllColumns));
            }
        }

        public IEnumerable<string> NumbericColumns
        {
            get { return numbericColumns; }
            set
            {
                if (Equals(NumbericColumns, value))
                {
                    return;
                }
                numbericColumns = value;
                OnPropertyChanged(nameof(NumbericColumns));
            }
        }

        public IEnumerable<string> StringColumns
        {
            get { return stringColumns; }
            set
            {
                if (Equals(StringColumns, value))
                {
                    return;
                }
                stringColumns = value;
                OnPropertyChanged(nameof(StringColumns));
            }
        }

        /// <summary>
        /// Derived from SelectedDirectionColumn and never stored. The empty first entry of the
        /// column lists, or null, gives Collapsed; any real column name gives Visible.
        /// </summary>
        public Visibility DirectionMapperDatagridVisiblity
        {
            get
            {
                if (!string.IsNullOrEmpty(SelectedDirectionColumn))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public ObservableCollection<RoadTypeContract> RoadTypes
        {
            get { return roadTypes; }
            // Private, so only the constructor replaces the road type list; callers can still
            // change the items inside the collection.
            private set
            {
                if (Equals(RoadTypes, value))
                {
                    return;
                }
                roadTypes = value;
                OnPropertyChanged(nameof(RoadTypes));
            }
        }

        public ObservableCollection<Pair<string, RoadTypeContract>> RoadTypeMapper
        {
            get { return roadTypeMapper; }
            set
            {
                if (Equals(RoadTypeMapper, value))
                {
                    return;
                }
                roadTypeMapper = value;
                OnPropertyChanged(nameof(RoadTypeMapper));
            }
        }

        public ObservableCollection<Pair<string, RoadDirection>> DirectionMapper
        {
            get { return directionMapper; }
            set
            {
                if (Equals(DirectionMapper, value))
                {
                    return;
                }
                directionMapper = value;
                OnPropertyChanged(nameof(DirectionMapper));
            }
        }

        public string SelectedCodeColumn
        {
            get { return selectedCodeColumn; }
            set
            {
                if (string.Equals(selectedCodeColumn, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCodeColumn = value;
                OnPropertyChanged(nameof(SelectedCodeColumn));
            }
        }

        public string PrivoseSelectedCodeColumn
        {
            get { return privoseSelectedCodeColumn; }
            set
            {
                if (string.Equals(privoseSelectedCodeColumn, value, StringComparison.Ordinal))
                {
                    return;
                }
                privoseSelectedCodeColumn = value;
                OnPropertyChanged(nameof(PrivoseSelectedCodeColumn));
            }
        }

        public string SelectedDirectionColumn
        {
            get { return selectedDirectionColumn; }
            set
            {
                if (string.Equals(selectedDirectionColumn, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedDirectionColumn = value;
                // The visibility notice is raised as well because its getter reads this field;
                // without it, a bound grid would keep its old visibility after the column changes.
                OnPropertyChanged(nameof(DirectionMapperDatagridVisiblity));
                OnPropertyChanged(nameof(SelectedDirectionColumn));
            }
        }

        public string PrivoseSelectedDirectionColumn
        {
            get { return privoseSelectedDirectionColumn; }
            set
            {
                if (string.Equals(privoseSelectedDirectionColumn, value, StringComparison.Ordinal))
                {
                    return;
                }
                privoseSelectedDirectionColumn = value;
                OnPropertyChanged(nameof(PrivoseSelectedDirectionColumn));
            }
        }

        public string SelectedNameColumn
        {
            get { return selectedNameColumn; }
            set
            {
                if (string.Equals(selectedNameColumn, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedNameColumn = value;
                OnPropertyChanged(nameof(SelectedNameColumn));
            }
        }

        public string SelectedCarSpeed
        {
            get { return selectedCarSpeed; }
            set
            {
                if (string.Equals(selectedCarSpeed, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCarSpeed = value;
                OnPropertyChanged(nameof(SelectedCarSpeed));
            }
        }

        /// <summary>
        /// Starts true in the constructor; the same holds for every other BothDirectionChecked
        /// flag.
        /// </summary>
        public bool CarSpeedBothDirectionChecked
        {
            get { return carSpeedBothDirectionChecked; }
            set
            {
                if (carSpeedBothDirectionChecked == value)
                {
                    return;
                }
                carSpeedBothDirectionChecked = value;
                OnPropertyChanged(nameof(CarSpeedBothDirectionChecked));
            }
        }

        /// <summary>
        /// Not filled by MatchUpColumns, so a reverse column stays null until it is set by hand.
        /// </summary>
        public string SelectedReverseCarSpeed
        {
            get { return selectedReverseCarSpeed; }
            set
            {
                if (string.Equals(selectedReverseCarSpeed, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedReverseCarSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseCarSpeed));
            }
        }

        public string SelectedCar2
        {
            get { return selectedCar2; }
            set
            {
                if (string.Equals(selectedCar2, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCar2 = value;
                OnPropertyChanged(nameof(SelectedCar2));
            }
        }

        public bool Car2BothDirectionChecked
        {
            get { return car2BothDirectionChecked; }
            set
            {
                if (car2BothDirectionChecked == value)
                {
                    return;
                }
                car2BothDirectionChecked = value;
                OnPropertyChanged(nameof(Car2BothDirectionChecked));
            }
        }

        /// <summary>
        /// The Car2 to Car6 groups repeat the car speed pattern. None of their columns are picked
        /// automatically.
        /// </summary>
        public string SelectedRevCar2
        {
            get { return selectedRevCar2; }
            set
            {
                if (string.Equals(selectedRevCar2, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedRevCar2 = value;
                OnPropertyChanged(nameof(SelectedRevCar2));
            }
        }

        public string SelectedCar3
        {
            get { return selectedCar3; }
            set
            {
                if (string.Equals(selectedCar3, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCar3 = value;
                OnPropertyChanged(nameof(SelectedCar3));
            }
        }

        public bool Car3BothDirectionChecked
        {
            get { return car3BothDirectionChecked; }
            set
            {
                if (car3BothDirectionChecked == value)
                {
                    return;
                }
                car3BothDirectionChecked = value;
                OnPropertyChanged(nameof(Car3BothDirectionChecked));
            }
        }

        public string SelectedRevCar3
        {
            get { return selectedRevCar3; }
            set
            {
                if (string.Equals(selectedRevCar3, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedRevCar3 = value;
                OnPropertyChanged(nameof(SelectedRevCar3));
            }
        }

        public string SelectedCar4
        {
            get { return selectedCar4; }
            set
            {
                if (string.Equals(selectedCar4, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCar4 = value;
                OnPropertyChanged(nameof(SelectedCar4));
            }
        }

        public bool Car4BothDirectionChecked
        {
            get { return car4BothDirectionChecked; }
            set
            {
                if (car4BothDirectionChecked == value)
                {
                    return;
                }
                car4BothDirectionChecked = value;
                OnPropertyChanged(nameof(Car4BothDirectionChecked));
            }
        }

        public string SelectedRevCar4
        {
            get { return selectedRevCar4; }
            set
            {
                if (string.Equals(selectedRevCar4, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedRevCar4 = value;
                OnPropertyChanged(nameof(SelectedRevCar4));
            }
        }

        public string SelectedCar5
        {
            get { return selectedCar5; }
            set
            {
                if (string.Equals(selectedCar5, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCar5 = value;
                OnPropertyChanged(nameof(SelectedCar5));
            }
        }

        public bool Car5BothDirectionChecked
        {
            get { return car5BothDirectionChecked; }
            set
            {
                if (car5BothDirectionChecked == value)
                {
                    return;
                }
                car5BothDirectionChecked = value;
                OnPropertyChanged(nameof(Car5BothDirectionChecked));
            }
        }

        public string SelectedRevCar5
        {
            get { return selectedRevCar5; }
            set
            {
                if (string.Equals(selectedRevCar5, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedRevCar5 = value;
                OnPropertyChanged(nameof(SelectedRevCar5));
            }
        }

        public string SelectedCar6
        {
            get { return selectedCar6; }
            set
            {
                if (string.Equals(selectedCar6, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCar6 = value;
                OnPropertyChanged(nameof(SelectedCar6));
            }
        }

        public bool Car6BothDirectionChecked
        {
            get { return car6BothDirectionChecked; }
            set
            {
                if (car6BothDirectionChecked == value)
                {
                    return;
                }
                car6BothDirectionChecked = value;
                OnPropertyChanged(nameof(Car6BothDirectionChecked));
            }
        }

        public string SelectedRevCar6
        {
            get { return selectedRevCar6; }
            set
            {
                if (string.Equals(selectedRevCar6, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedRevCar6 = value;
                OnPropertyChanged(nameof(SelectedRevCar6));
            }
        }

        public string SelectedCycleSpeed
        {
            get { return selectedCycleSpeed; }
            set
            {
                if (string.Equals(selectedCycleSpeed, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedCycleSpeed = value;
                OnPropertyChanged(nameof(SelectedCycleSpeed));
            }
        }

        public bool CycleSpeedBothDirectionChecked
        {
            get { return cycleSpeedBothDirectionChecked; }
            set
            {
                if (cycleSpeedBothDirectionChecked == value)
                {
                    return;
                }
                cycleSpeedBothDirectionChecked = value;
                OnPropertyChanged(nameof(CycleSpeedBothDirectionChecked));
            }
        }

        public string SelectedReverseCycleSpeed
        {
            get { return selectedReverseCycleSpeed; }
            set
            {
                if (string.Equals(selectedReverseCycleSpeed, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedReverseCycleSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseCycleSpeed));
            }
        }

        public string SelectedWalkSpeed
        {
            get { return selectedWalkSpeed; }
            set
            {
                if (string.Equals(selectedWalkSpeed, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedWalkSpeed = value;
                OnPropertyChanged(nameof(SelectedWalkSpeed));
            }
        }

        public bool WalkSpeedBothDirectionChecked
        {
            get { return walkSpeedBothDirectionChecked; }
            set
            {
                if (walkSpeedBothDirectionChecked == value)
                {
                    return;
                }
                walkSpeedBothDirectionChecked = value;
                OnPropertyChanged(nameof(WalkSpeedBothDirectionChecked));
            }
        }

        public string SelectedReverseWalkSpeed
        {
            get { return selectedReverseWalkSpeed; }
            set
            {
                if (string.Equals(selectedReverseWalkSpeed, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedReverseWalkSpeed = value;
                OnPropertyChanged(nameof(SelectedReverseWalkSpeed));
            }
        }

        /// <summary>
        /// Not filled by MatchUpColumns, so it stays null until it is set.
        /// </summary>
        public string SelectedRoadLinkId
        {
            get { return selectedRoadLinkId; }
            set
            {
                if (string.Equals(selectedRoadLinkId, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedRoadLinkId = value;
                OnPropertyChanged(nameof(SelectedRoadLinkId));
            }
        }

        public string SelectedNumberColumn
        {
            get { return selectedNumberColumn; }
            set
            {
                if (string.Equals(selectedNumberColumn, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedNumberColumn = value;
                OnPropertyChanged(nameof(SelectedNumberColumn));
            }
        }

        #region Public Constructors

        /// <summary>
        /// Builds the source and runs the file preview and column matching at once. A file that is
        /// not a line shapefile makes this constructor throw.
        /// </summary>
        public RoadImporterSource(string fileName)
        {
            // Resolved through the Autofac container; it supplies the road types the mapper can
            // choose from.
            var roadNetworkService = AutofacDependencyInjector.ResolveService<IRoadNetworkService>();
            // FileName must be set first, because Name and FillPreviewRows both read it.
            FileName = fileName;
            // For example, "roads.shp" gives the Name "roads".
            Name = Path.GetFileNameWithoutExtension(FileName);
            RoadTypeMapper = new ObservableCollection<Pair<string, RoadTypeContract>>();
            DirectionMapper = new ObservableCollection<Pair<string, RoadDirection>>();
            // The list is a snapshot taken at construction; road types added to the service later
            // are not reflected.
            RoadTypes =
                new ObservableCollection<RoadTypeContract>(roadNetworkService.GetAllRoadTypes());
            // The flags are set before the preview, so they are true whatever the file holds.
            CarSpeedBothDirectionChecked = true;
            Car2BothDirectionChecked = true;
            Car3BothDirectionChecked = true;
            Car4BothDirectionChecked = true;
            Car5BothDirectionChecked = true;
            Car6BothDirectionChecked = true;
            CycleSpeedBothDirectionChecked = true;
            WalkSpeedBothDirectionChecked = true;
            // Must run before MatchUpColumns, which relies on the column lists this call fills.
            FillPreviewRows();
            // If the preview failed, the lists are still null and this call changes nothing.
            MatchUpColumns();
        }

        /// <summary>
        /// Opens the shapefile, checks its geometry, loads a small preview and classifies its
        /// columns, then closes the file. The finally block closes the layer on every exit path,
        /// including a throw.
        /// </summary>
        private void FillPreviewRows()
        {
            try
            {
                // The layer is opened for reading only.
                ShapeFile = ShapeFileHelper.Load(FileName, FileAccess.Read);
                // The layer is opened only when it is not already open, so Open is not called
                // twice.
                if (!ShapeFile.IsOpen)
                {
                    ShapeFile.Open();
                }
                // Only line geometry is accepted; points or polygons end the import here.
                if (ShapeFileHelper.GetType(ShapeFile.GetShapeFileType()) != VectorType.Line)
                {
                    // This exception is not caught below: the finally block closes the file, and
                    // the exception then leaves the constructor.
                    throw new UnSupportedFileException("File '" + FileName + "' is an unsupported file type", Edition.Freeway, null);
                }
                // The table name read from the layer is the one used in the SQL below.
                var tableName = ShapeFile.GetTableName(false);
                // The preview holds at most 20 rows. Column names and types come from this result,
                // so an empty file still gives its columns.
                PreviewRows = ShapeFile.ExecuteSelectQuery("select Top 20 * from " + tableName);
                // Runs while the layer is open, but only reads the DataTable already returned.
                PopulateColumns();
                // The layer is closed on success; the finally block then sees it closed and skips
                // a second Close.
                ShapeFile.Close();
            }
            catch (FileNotFoundException ex)
            {
                // A missing file is reported in a message box instead of being thrown. PreviewRows
                // and the column lists keep their earlier values, which are null during
                // construction.
                var message = ex.Message;

                MessageBox.Show(message ?? "", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The null check covers a failure in Load before ShapeFile was ever assigned.
                if (ShapeFile != null && ShapeFile.IsOpen)
                {
                    ShapeFile.Close();
                }
            }
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Picks defaults by case-insensitive substring match on the column names. Each choice
        /// takes the first column, in file order, whose name contains a keyword, and selections
        /// with no match are left as they were. For example, columns "", "ROADCODE" and "CarSpd"
        /// give SelectedCodeColumn "ROADCODE" and SelectedCarSpeed "CarSpd".
        /// </summary>
        public override void MatchUpColumns()
        {
            // Both lists are null when the preview failed, so nothing is matched then.
            if (NumbericColumns != null && StringColumns != null)
            {
                // The empty first entry never contains a keyword, so it is never chosen here.
                if (NumbericColumns.Any(x => x.ToLower().Contains("code")))
                {
                    SelectedCodeColumn = NumbericColumns.First(x => x.ToLower().Contains("code"));
                }
                // A match here also sets the direction column, which makes the direction mapper
                // grid Visible.
                if (NumbericColumns.Any(x => x.ToLower().Contains("direction")))
                {
                    SelectedDirectionColumn = NumbericColumns.First(x => x.ToLower().Contains("direction"));
                }
                // Any numeric name containing "car" matches. A column such as "CarCode" would be
                // chosen for both the code and the car speed.
                if (NumbericColumns.Any(x => x.ToLower().Contains("car")))
                {
                    SelectedCarSpeed = NumbericColumns.First(x => x.ToLower().Contains("car"));
                }
                if (NumbericColumns.Any(x => x.ToLower().Contains("cycle")))
                {
                    SelectedCycleSpeed = NumbericColumns.First(x => x.ToLower().Contains("cycle"));
                }
                if (NumbericColumns.Any(x => x.ToLower().Contains("walk")))
                {
                    SelectedWalkSpeed = NumbericColumns.First(x => x.ToLower().Contains("walk"));
                }
                // Name and number defaults come only from the string columns, so a numeric column
                // that has "number" in its name is not picked.
                if (StringColumns.Any(x => x.ToLower().Contains("name")))
                {
                    SelectedNameColumn = StringColumns.First(x => x.ToLower().Contains("name"));
                }
                if (StringColumns.Any(x => x.ToLower().Contains("number")))
                {
                    SelectedNumberColumn = StringColumns.First(x => x.ToLower().Contains("number"));
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Sorts the preview columns by their .NET type name, for example "System.Int32", using
        /// DataTypeHelper. Every column goes into AllColumns; numeric types go into
        /// NumbericColumns; types that are neither numeric nor date go into StringColumns. Date
        /// columns therefore appear only in AllColumns.
        /// </summary>
        private void PopulateColumns()
        {
            // A missing preview leaves all three lists as they were.
            if (PreviewRows == null)
            {
                return;
            }
            // Each list starts with string.Empty ahead of the real names, so a selection can be
            // empty; an empty direction column keeps the direction mapper grid Collapsed.
            List<string> allColsList = new List<string> { string.Empty };
            List<string> numericColsList = new List<string> { string.Empty };
            List<string> stringColsList = new List<string> { string.Empty };

            foreach (DataColumn col in PreviewRows.Columns)
            {
                allColsList.Add(col.ColumnName);
                // Numeric is tested first, so a type counted as both numeric and date goes into
                // the numeric list.
                if (DataTypeHelper.IsNumericType(col.DataType.ToString()))
                {
                    numericColsList.Add(col.ColumnName);
                }
                else if (!DataTypeHelper.IsDateType(col.DataType.ToString()))
                {
                    stringColsList.Add(col.ColumnName);
                }
            }
            // The lists are assigned only after all columns are read, so listeners see each
            // finished list in one change notice.
            AllColumns = allColsList;
            NumbericColumns = numericColsList;
            StringColumns = stringColsList;
        }

        #endregion Private Methods
    }
}
