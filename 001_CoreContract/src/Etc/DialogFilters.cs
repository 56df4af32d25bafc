/*
 * Holds file-dialog filter strings in the format Windows file dialogs take. Labels and pattern
 * lists alternate between pipes, and patterns within a list are split by semicolons. In strings
 * with several entries, the first entry is selected by default, and it is usually a combined All
 * Supported Types list.
 */
namespace Core.Contract.Etc
{
    public class DialogFilters
    {
        public const string PrivoraCoreProject = "Privora Core Project (*.core)|*.core";
        public const string ShapeFile = "Shape File (*.shp)|*.shp";
        public const string SpatialFile = "All Supported Types|*.shp;*.tab;|Shape Files (*.shp)|*.shp|Tab Files (*.tab)|*.tab";
        public const string ImportDemographic = "All Supported Types|*.xls;*.xlsx;*.csv|Excel Files (*.xls,*.xlsx)|*.xls;*.xlsx|CSV Files (*.csv)|*.csv";
        public const string License = "All Supported Types|*.license;*.license;";
        /// <summary>
        /// The combined first entry covers more extensions than the per-type entries after it, so
        /// Excel and Access files can only be picked through that first entry.
        /// </summary>
        public const string AddSource = "All Supported Types|*.shp;*.tab;*.csv;*.tif;*.jpg;*.bmp;*.png;*.csv;*.xls;*.xlsx;*.mdb;*.accdb;*.gz|Shape Files (*.shp)|*.shp|Tab Files (*.tab)|*.tab|CSV Files (*.csv)|*.csv|Raster Files (*.tif,*.jpg,*.bmp,*.png)|*.tif;*.jpg;*.bmp;*.png|GML Files (*.gz)|*.gz";
        /// <summary>
        /// This differs from AddSource only in leaving out the raster and GML entries; its combined
        /// first entry is the same.
        /// </summary>
        public const string AddSourceWithoutRaster = "All Supported Types|*.shp;*.tab;*.csv;*.tif;*.jpg;*.bmp;*.png;*.csv;*.xls;*.xlsx;*.mdb;*.accdb;*.gz|Shape Files (*.shp)|*.shp|Tab Files (*.tab)|*.tab|CSV Files (*.csv)|*.csv";
        public const string Backup = "Backup File (*.bak)|*.bak";
        public const string TrafficMaster = "All Supported Types|*.csv;*.xls;*.xlsx;*.mdb;*.accdb|Access Files |*.mdb;*.accdb|Excel Files |*.xls;*.xlsx|CSV Files (*.csv)|*.csv";
        /// <summary>
        /// There is no combined entry, so the dialog opens on the CIF entry.
        /// </summary>
        public const string PTNetworkFile = "CIF Files (*.cif)|*.cif|TransXChange Files (*.xml)|*.xml";
        public const string NetexFile = "All Supported Types (*.xml)|*.xml";
        public const string ZipFile = "Zip File (*.zip)|*.zip";
        public const string CSV = "CSV File (*.csv)|*.csv";
        public const string Image = "All Supported Types|*.jpg;*.jpeg;*.png;*.tiff;*.bmp;*.gif|Jpeg Files (*.jpeg)|*.jpeg|Png Files (*.png)|*.png|Bitmap Files (*.bmp)|*.bmp|Gif Files (*.gif)|*.gif|Tiff Files (*.tiff)|*.tiff";
        public const string ZipFileAndBakFile = "Zip Files (*.zip)|*.zip|Backup Files (*.Bak)|*.Bak";
    }
}
