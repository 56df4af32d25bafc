/*
 * Creates ZipService directly with new, rather than through the container, and runs its async zip
 * and unzip operations against folders under a unique temporary root. The finally block deletes
 * that root. The first test zips a folder of .log files, unzips it and checks the contents, then
 * zips again to the same path to check that the archive is replaced. The second writes archives by
 * hand with SharpZipLib and checks two cases: a directory entry extracts, and an entry that climbs
 * out of the target makes the unzip fail without writing the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Contract.RequirementsChecker.Operations;
using Core.Service.RequirementsChecker.Operations;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The requirements checker's ZipService (made with new, as the requirements installer makes it) zips a folder's
    /// files under the folder's own name and unzips them back.
    /// </summary>
    public class ZipServiceTests
    {
        [Fact]
        public async System.Threading.Tasks.Task Two_files_zipped_from_a_folder_unzip_under_the_folder_name_with_their_contents()
        {
            CoreStart.Core();
            var root = Path.Combine(Path.GetTempPath(), "zip-" + Guid.NewGuid().ToString("N"));
            // The folder is named logs because that name becomes the prefix of every entry and the
            // folder recreated on unzip.
            var source = Path.Combine(root, "logs");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.log"), "first");
            File.WriteAllText(Path.Combine(source, "b.log"), "second");
            try
            {
                var zipService = new ZipService();
                // The "*.log" pattern selects both files, so ZippedFiles should hold two entries.
                var zipped = await zipService.ZipAsync(new ZipInput { SourceDirectory = source, SearchPattern = "*.log", ZipFilePath = Path.Combine(root, "logs.zip") }, CancellationToken.None);
                Assert.Equal(OperationState.Completed, zipped.Progress.State);
                Assert.Equal(2, zipped.ZippedFiles.Count);

                var target = Path.Combine(root, "out");
                // The target folder does not exist yet. The files are expected under out/logs
                // because each entry carries the folder name.
                var unzipped = await zipService.UnZipAsync(new UnzipInput { SourceFilePath = Path.Combine(root, "logs.zip"), DestinationDirectory = target }, CancellationToken.None);
                Assert.Equal(OperationState.Completed, unzipped.Progress.State);

                // Sorting the full paths puts a.log before b.log to match the expected order.
                Assert.Equal(new[] { ("a.log", "first"), ("b.log", "second") },
                    Directory.GetFiles(Path.Combine(target, "logs")).OrderBy(f => f).Select(f => (Path.GetFileName(f), File.ReadAllText(f))));

                // Zipping again over the larger archive leaves only the new one in the file.
                File.Delete(Path.Combine(source, "b.log"));
                // The archive path is the same as before, and the entry list checked below must
                // hold only a.log. A stale b.log entry would mean the old archive was added to
                // instead of replaced.
                zipped = await zipService.ZipAsync(new ZipInput { SourceDirectory = source, SearchPattern = "*.log", ZipFilePath = Path.Combine(root, "logs.zip") }, CancellationToken.None);
                Assert.Equal(OperationState.Completed, zipped.Progress.State);
                // Disposing ZipFile releases the archive's handle before the finally block deletes
                // the folder. Zip entry names use "/" whatever the platform separator.
                using (var zipFile = new ZipFile(Path.Combine(root, "logs.zip")))
                    Assert.Equal(new[] { "logs/a.log" }, zipFile.Cast<ZipEntry>().Select(e => e.Name));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task An_archive_with_a_folder_entry_unzips_and_one_with_an_entry_outside_the_target_fails()
        {
            CoreStart.Core();
            var root = Path.Combine(Path.GetTempPath(), "zip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            try
            {
                var zipService = new ZipService();
                // A name ending in "/" makes SharpZipLib write a directory entry, which gets no
                // data. The using block closes the ZipOutputStream, which finishes each archive
                // before it is read.
                foreach (var (archive, names) in new[] { ("folder.zip", new[] { "logs/", "logs/a.log" }), ("outside.zip", new[] { "../a.log" }) })
                    using (var zip = new ZipOutputStream(File.Create(Path.Combine(root, archive))))
                        foreach (var name in names)
                        {
                            // Each file entry gets a one-byte body, which is read back below as
                            // "A".
                            zip.PutNextEntry(new ZipEntry(name));
                            if (!name.EndsWith("/"))
                                zip.Write(new byte[] { 65 }, 0, 1);
                        }

                var unzipped = await zipService.UnZipAsync(new UnzipInput { SourceFilePath = Path.Combine(root, "folder.zip"), DestinationDirectory = Path.Combine(root, "out") }, CancellationToken.None);
                Assert.Equal(OperationState.Completed, unzipped.Progress.State);
                Assert.Equal("A", File.ReadAllText(Path.Combine(root, "out", "logs", "a.log")));

                // The same out folder is reused; "../a.log" would land in root itself, which is
                // where the file check looks.
                unzipped = await zipService.UnZipAsync(new UnzipInput { SourceFilePath = Path.Combine(root, "outside.zip"), DestinationDirectory = Path.Combine(root, "out") }, CancellationToken.None);
                Assert.Equal(OperationState.FailedByInternalFailure, unzipped.Progress.State);
                // Besides the failed state, no file may appear outside the target, so the entry
                // must be refused before anything is written.
                Assert.False(File.Exists(Path.Combine(root, "a.log")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
