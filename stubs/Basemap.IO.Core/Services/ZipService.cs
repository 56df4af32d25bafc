// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Basemap.IO.Contract.Interfaces.Zip;
using ICSharpCode.SharpZipLib.Zip;

namespace Basemap.IO.Core.Services
{
    /// <summary>Zip archives on SharpZipLib, with progress by bytes processed.</summary>
    public class ZipService : IZipService
    {
        public void Compress(IEnumerable<string> files, string zipFilePath, int compressionLevel, Action<ZipProgressEventArgs> progress = null)
        {
            var fileList = files.ToList();
            long total = Math.Max(1, fileList.Sum(f => new FileInfo(f).Length));
            long done = 0;
            var buffer = new byte[81920];
            using (var zip = new ZipOutputStream(File.Create(zipFilePath)))
            {
                zip.SetLevel(Math.Max(0, Math.Min(9, compressionLevel)));
                foreach (var file in fileList)
                {
                    var info = new FileInfo(file);
                    zip.PutNextEntry(new ZipEntry(ZipEntry.CleanName(info.Name)) { DateTime = info.LastWriteTime, Size = info.Length });
                    using (var input = info.OpenRead())
                    {
                        int n;
                        while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            zip.Write(buffer, 0, n);
                            done += n;
                            progress?.Invoke(new ZipProgressEventArgs(done * 100.0 / total));
                        }
                    }

                    zip.CloseEntry();
                }
            }

            progress?.Invoke(new ZipProgressEventArgs(100));
        }

        public IList<string> GetZipContents(string zipFilePath)
        {
            using (var zip = new ZipFile(zipFilePath))
            {
                return zip.Cast<ZipEntry>().Where(e => e.IsFile).Select(e => e.Name).ToList();
            }
        }

        public IList<string> ExtractZipFile(string zipFilePath, string outFolder, IEnumerable<string> entryNames = null, Action<ZipProgressEventArgs> progress = null)
        {
            var wanted = entryNames == null ? null : new HashSet<string>(entryNames, StringComparer.OrdinalIgnoreCase);
            var result = new List<string>();
            var buffer = new byte[81920];
            using (var zip = new ZipFile(zipFilePath))
            {
                var entries = zip.Cast<ZipEntry>().Where(e => e.IsFile && (wanted == null || wanted.Contains(e.Name))).ToList();
                long total = Math.Max(1, entries.Sum(e => e.Size));
                long done = 0;
                foreach (var entry in entries)
                {
                    var target = Path.Combine(outFolder, entry.Name);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (var input = zip.GetInputStream(entry))
                    using (var output = File.Create(target))
                    {
                        int n;
                        while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, n);
                            done += n;
                            progress?.Invoke(new ZipProgressEventArgs(Math.Min(100, done * 100.0 / total)));
                        }
                    }

                    result.Add(target);
                }
            }

            progress?.Invoke(new ZipProgressEventArgs(100));
            return result;
        }
    }
}
