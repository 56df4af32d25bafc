// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Basemap.IO.Contract.Interfaces.Zip;
using GTFS;
using GTFS.Entities;

namespace Basemap.IO.Core.Helper.PTNetworkToGTFS
{
    /// <summary>
    /// Writes a feed as the standard GTFS text files (UTF-8, comma separated, quoted where needed): one file per
    /// non-empty list of the feed, with the columns that hold a value. A path ending in .zip gets a zip of the files,
    /// any other path is a folder that receives them.
    /// </summary>
    public class GTFSWriter
    {
        public void Write(GTFSFeed feed, string path, IZipService zipService)
        {
            var isZip = string.Equals(Path.GetExtension(path), ".zip", StringComparison.OrdinalIgnoreCase);
            var folder = isZip ? Path.Combine(Path.GetTempPath(), "gtfs_" + Guid.NewGuid().ToString("N")) : path;
            Directory.CreateDirectory(folder);
            try
            {
                var files = feed.GetType().GetProperties()
                    .Select(p => WriteFile(folder, p.GetValue(feed) as IList, p.PropertyType))
                    .Where(f => f != null)
                    .ToList();
                if (isZip)
                {
                    var directory = Path.GetDirectoryName(Path.GetFullPath(path));
                    Directory.CreateDirectory(directory);
                    zipService.Compress(files, path, 6);
                }
            }
            finally
            {
                if (isZip)
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        private static string WriteFile(string folder, IList rows, Type listType)
        {
            var entityType = listType.IsGenericType ? listType.GetGenericArguments()[0] : null;
            var file = entityType?.GetCustomAttribute<GTFSFileAttribute>();
            if (file == null || rows == null || rows.Count == 0)
            {
                return null;
            }

            var columns = entityType.GetProperties()
                .Where(p => p.GetCustomAttribute<GTFSFieldAttribute>() != null)
                .Select(p => new { Property = p, Name = p.GetCustomAttribute<GTFSFieldAttribute>().Name })
                .Where(c => rows.Cast<object>().Any(r => GTFSFieldConverter.Format(c.Property.GetValue(r)).Length > 0))
                .ToList();
            var target = Path.Combine(folder, file.FileName);
            using (var writer = new StreamWriter(target, false, new UTF8Encoding(false)))
            {
                writer.NewLine = "\r\n";
                writer.WriteLine(string.Join(",", columns.Select(c => c.Name)));
                foreach (var row in rows)
                {
                    writer.WriteLine(string.Join(",", columns.Select(c => Quote(GTFSFieldConverter.Format(c.Property.GetValue(row))))));
                }
            }

            return target;
        }

        private static string Quote(string value)
        {
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
