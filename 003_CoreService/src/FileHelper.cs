/*
 * Classifies file paths by extension against fixed lists for GML archives, non-geospatial tables,
 * point containers, public transport networks, rasters and vectors, and loads images for WPF. Each
 * check lowercases the extension before the lookup, so ".SHP" and ".shp" match alike. A path
 * without an extension fails every list. The lists overlap: ".shp" and ".tab" count as both vector
 * and point container.
 */
namespace Core.Service
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Media;

    public static class FileHelper
    {
        private static readonly string[] SupportedGMLExtension =
        {
            ".gz"
        };

        private static readonly string[] SupportedNonGeospatialExtensions =
        {
            ".csv",
            ".txt",
            ".xls",
            ".xlsx",
            ".mdb",
            ".accdb"
        };

        /// <summary>
        /// Static fields are initialised in textual order, so the non-geospatial list must stay
        /// declared above this one, or Concat would receive null.
        /// </summary>
        private static readonly string[] SupportedPointContainer = SupportedNonGeospatialExtensions.Concat(new[]
        {
            ".shp",
            ".tab"
        }).ToArray();

        private static readonly string[] SupportedPTNetworkExtensions = new[]
        {
            ".cif",
            ".xml",
            ".txc",
            ".zip"
        };

        private static readonly string[] SupportedRasterExtensions =
        {
            ".tif",
            ".jpg",
            ".bmp",
            ".png"
        };

        private static readonly string[] SupportedVectorExtensions =
        {
            ".shp",
            ".tab",
            ".ntf",
            ".mif"
        };

        public static ImageSource GetImageSource(string path)
        {
            // The source URI is set between BeginInit and EndInit so it applies before loading.
            // The path must form an absolute URI, such as a full file path.
            var imageSource = new System.Windows.Media.Imaging.BitmapImage();
            imageSource.BeginInit();
            imageSource.UriSource = new Uri(path);
            imageSource.EndInit();
            return imageSource;
        }

        public static bool IsGMLFile(string path)
        {
            var extension = Path.GetExtension(path);
            return extension != null && SupportedGMLExtension.Contains(extension.ToLower());
        }

        public static bool IsGMLFileCollection(string[] filePaths)
        {
            // An empty array gives true, since All holds vacuously, and a null array throws.
            return filePaths.All(IsGMLFile);
        }

        public static bool IsNonGeospatialFile(string path)
        {
            var extension = Path.GetExtension(path);
            return extension != null && SupportedNonGeospatialExtensions.Contains(extension.ToLower());
        }

        public static bool IsPointContainerFile(string path)
        {
            var extension = Path.GetExtension(path);
            return extension != null && SupportedPointContainer.Contains(extension.ToLower());
        }

        /// <summary>
        /// Determines whether [is raster file] [the specified path].
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static bool IsRasterFile(string path)
        {
            var extension = Path.GetExtension(path);
            return extension != null && SupportedRasterExtensions.Contains(extension.ToLower());
        }

        public static bool IsRasterImageCollection(string[] filePaths)
        {
            // Unlike the GML check, a null array returns false; an empty array still returns true.
            return filePaths != null && filePaths.All(IsRasterFile);
        }

        public static bool IsSupportedFile(string path)
        {
            // Point-container-only and PT network formats are not included, so ".cif" or ".zip"
            // count as unsupported here.
            return IsRasterFile(path) || IsVectorFile(path) || IsNonGeospatialFile(path) || IsGMLFile(path);
        }

        public static bool IsSupportedPTNetworkFile(string path)
        {
            var extension = Path.GetExtension(path);
            return extension != null && SupportedPTNetworkExtensions.Contains(extension.ToLower());
        }

        public static bool IsValidRasterFile(string selectedFile)
        {
            var fileName = Path.GetFileNameWithoutExtension(selectedFile);
            var path = Path.GetDirectoryName(selectedFile);
            var ext = Path.GetExtension(selectedFile).ToLower();
            // The world-file name keeps the extension's first two characters and its last one,
            // then appends "w": "map.jpg" gives "map.jgw" and "map.tif" gives "map.tfw".
            var worldFile = fileName + string.Format("{0}{1}{2}w", ext[0], ext[1], ext[ext.Length - 1]);

            // TIFF files pass without a world file, while other rasters need that file in the same
            // folder. A path with no directory part gives null, so the method returns false.
            return path != null && (File.Exists(Path.Combine(path, worldFile)) || ext == ".tif" || ext == ".tiff");
        }

        public static bool IsVectorFile(string path)
        {
            var extension = Path.GetExtension(path);
            return extension != null && SupportedVectorExtensions.Contains(extension.ToLower());
        }
    }
}
