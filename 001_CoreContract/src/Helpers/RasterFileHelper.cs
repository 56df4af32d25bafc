/*
 * Opens a raster image file as a ThinkGeo raster layer. It uses the GeoTIFF reader for .tif and
 * .tiff files and the native image reader for anything else. Load checks that the file exists,
 * opens the layer and then widens its thresholds.
 */
using System;
using System.IO;
using ThinkGeo.Core;

namespace Core.Contract.Helpers
{
    [Serializable()]
    public static class RasterFileHelper
    {
        public static RasterLayer Load(string filePath)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException();

            var result = OpenAsNativeImageRasterLayer(filePath);
            // The thresholds are set after Open and span 0 to double.MaxValue.
            result.LowerThreshold = 0;
            result.UpperThreshold = double.MaxValue;

            return result;
        }

        private static bool IsTiffWithTFW(string selectedFile)
        {
            var directory = Path.GetDirectoryName(selectedFile);
            var filename = Path.GetFileNameWithoutExtension(selectedFile);
            var extension = Path.GetExtension(selectedFile).ToLower();
            // Builds the world file name from the extension's dot and first letter, its last
            // letter and w, so map.tif and map.TIFF both give map.tfw.
            var tfwFileName = filename + $"{extension[0]}{extension[1]}{extension[extension.Length - 1]}w";

            if (IsTiffFile(selectedFile) && File.Exists(Path.Combine(directory, tfwFileName)))
                return true;
            return false;
        }

        private static bool IsTiffFile(string filePath)
        {
            var extension = Path.GetExtension(filePath).ToLower();
            return extension == ".tif" || extension == ".tiff";
        }

        private static RasterLayer OpenAsNativeImageRasterLayer(string filePath)
        {
            RasterLayer result;
            if (IsTiffFile(filePath))
            {
                result = new GeoTiffRasterLayer(filePath);
            }
            else
            {
                result = new NativeImageRasterLayer(filePath);
            }
            result.Open();
            return result;
        }
    }
}
