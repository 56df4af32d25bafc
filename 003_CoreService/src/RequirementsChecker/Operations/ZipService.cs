/*
 * Packs and unpacks ZIP archives with SharpZipLib while recording progress through the inherited
 * OperationBase reporting calls. Each operation clears History, reports a one-step start and
 * validates its input. It then reports a second start sized to the real work, which is the entry
 * count or the file count, before looping. Inside the loop, a cancellation or a per-entry failure
 * breaks out, and the final status is chosen after the loop. Exceptions become an exception report
 * and invalid input an invalid-input report, and the result object is returned in every case
 * instead of being thrown.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Core.Contract.RequirementsChecker.Operations;
using FluentValidation.Results;
using ICSharpCode.SharpZipLib.Zip;

namespace Core.Service.RequirementsChecker.Operations
{
    public class ZipService : OperationBase, IZipService
    {
        /// <summary>
        /// Reads the archive twice: once to count entries for the progress total, and once with the
        /// password to extract. Extraction stops at the first cancelled, unnamed or out-of-folder
        /// entry, and files already written stay on disk and remain listed in UnzippedFiles.
        /// </summary>
        public virtual async Task<UnzipResult> UnZipAsync(UnzipInput input, CancellationToken token)
        {
            History.Clear();
            var result = new UnzipResult(input,
                ReportStarted(1, "Start unzipping...", "UnZipAsync"));

            var inputValidation = EnsureInputBeValid(input, new UnzipInputValidator());
            if (inputValidation.IsValid)
                try
                {
                    // The counting pass reads only entry headers and sets no password. Directory
                    // entries are counted too, so an archive holding one folder and two files
                    // counts 3.
                    var entriesCount = 0;
                    using (var zipInputStream = new ZipInputStream(FileService.OpenRead(input.SourceFilePath), 4096))
                    {
                        while (zipInputStream.GetNextEntry() != null)
                            entriesCount++;
                    }

                    // result is rebuilt around the second start report, and the earlier
                    // UnzipResult is dropped.
                    result = new UnzipResult(input,
                        ReportStarted(entriesCount,
                            $"Preparing files for decompressing into '{input.DestinationDirectory}'", "UnZipAsync"));

                    using (var zipInputStream = new ZipInputStream(FileService.OpenRead(input.SourceFilePath), 4096))
                    {
                        zipInputStream.Password = input.Password;
                        ZipEntry entry;
                        while ((entry = zipInputStream.GetNextEntry()) != null)
                        {
                            if (token.IsCancellationRequested)
                            {
                                result.Progress = ReportCancellationRequested("UnZipAsync");
                                break;
                            }

                            // An entry with a blank name cannot map to a file, so it fails the
                            // whole run instead of being skipped.
                            if (string.IsNullOrWhiteSpace(entry.Name))
                            {
                                result.Progress = ReportInternalFailureOccurred("Entry name is not provided.",
                                    "UnZipAsync");
                                break;
                            }

                            // This path check runs before any folder or file is created for the
                            // entry.
                            if (!IsWithinDirectory(input.DestinationDirectory, entry.Name))
                            {
                                result.Progress = ReportInternalFailureOccurred(
                                    $"Entry '{entry.Name}' points outside of '{input.DestinationDirectory}'.",
                                    "UnZipAsync");
                                break;
                            }

                            // For entry docs/readme.txt, zipDir is docs and the file name is
                            // readme.txt, so the docs folder under DestinationDirectory exists
                            // before the file is created.
                            var zipDir = Path.GetDirectoryName(entry.Name);
                            var fileNameWithoutExt = Path.GetFileName(entry.Name);
                            if (!string.IsNullOrWhiteSpace(zipDir))
                                DirectoryService.CreateDirectory(Path.Combine(input.DestinationDirectory, zipDir));
                            // A directory entry ("logs/") holds no data; its folder is made above.
                            if (entry.IsDirectory)
                                continue;

                            result.Progress =
                                ReportProgress($"Fetching '{fileNameWithoutExt}'", "UnZipAsync");
                            result.Progress =
                                ReportProgress($"Unzipping '{fileNameWithoutExt}'", "UnZipAsync");

                            // Unzipping file
                            using (var fileStream = FileService.Create(Path.Combine(input.DestinationDirectory, entry.Name)))
                            {
                                // Copies in 2048-byte chunks until Read returns 0; the last
                                // WriteAsync of 0 bytes adds nothing, so an empty entry yields an
                                // empty file. A cancelled token can make WriteAsync throw, which
                                // the catch below reports as an exception instead of a
                                // cancellation.
                                var data = new byte[2048];
                                int size;
                                do
                                {
                                    size = zipInputStream.Read(data, 0, data.Length); // reading data
                                    await fileStream.WriteAsync(data, 0, size, token); // writing data

                                } while (size > 0);

                                result.UnzippedFiles.Add(Path.Combine(input.DestinationDirectory, entry.Name));

                                result.Progress =
                                    ReportProgress($"'{fileNameWithoutExt}' unzipped.", "UnZipAsync");
                            }
                            // Fin unzipping file
                        }
                    }

                    // A Warning or internal failure set by an earlier report is kept instead of
                    // being overwritten with Completed.
                    result.Progress = token.IsCancellationRequested
                        ? ReportCancellationRequested("UnZipAsync")
                        : result.Progress.State == OperationState.Warning || result.Progress.State == OperationState.FailedByInternalFailure
                            ? result.Progress
                            : ReportCompleted("Unzipping completed.", "UnZipAsync");

                    return result;
                }
                catch (Exception e)
                {
                    // The result reported here is whichever one existed when the exception hit, so
                    // UnzippedFiles still lists the files finished before the failure.
                    result.Progress = ReportException(e, callerName: "UnZipAsync");
                }
            else
                result.Progress = ReportInvalidInput(inputValidation, callerName: "UnZipAsync");

            return result;
        }

        /// <summary>
        /// Resolves both paths to full form and compares prefixes ignoring case, and an empty base
        /// means the current directory. The added trailing separator stops a sibling such as
        /// C:\out2 from matching root C:\out. Base C:\out with entry ..\x.txt resolves to C:\x.txt
        /// and returns false, while a\b.txt resolves to C:\out\a\b.txt and returns true. A rooted
        /// entry name replaces root in Path.Combine and is judged by its own full path.
        /// </summary>
        private static bool IsWithinDirectory(string baseDirectory, string entryName)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) &&
                !root.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                root += Path.DirectorySeparatorChar;

            var target = Path.GetFullPath(Path.Combine(root, entryName));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes every file matched under SourceDirectory into a new archive at ZipFilePath,
        /// replacing any file already there. It uses compression level 7 on SharpZipLib's scale of
        /// 0 to 9.
        /// </summary>
        public virtual async Task<ZipResult> ZipAsync(ZipInput input, CancellationToken token)
        {
            History.Clear();
            var result = new ZipResult(input,
                ReportStarted(1, "Start zipping...", "ZipAsync"));

            var inputValidation = EnsureInputBeValid(input, new ZipInputValidator());
            if (inputValidation.IsValid)
                try
                {
                    // The file count drives the second start report before the output archive is
                    // opened.
                    var files = DirectoryService.GetFiles(input.SourceDirectory, input.SearchPattern, input.SearchOption);

                    result = new ZipResult(input,
                        ReportStarted(files.Length, $"Preparing files for compressing into '{input.ZipFilePath}'",
                            "ZipAsync"));

                    using (var zipOutputStream =
                        new ZipOutputStream(FileService.Create(input.ZipFilePath), 4096))
                    {
                        zipOutputStream.Password = input.Password;
                        zipOutputStream.SetLevel(7);

                        var buffer = new byte[4096];
                        foreach (var file in files)
                        {
                            if (token.IsCancellationRequested)
                            {
                                result.Progress = ReportCancellationRequested("ZipAsync");
                                break;
                            }

                            // Entry names start at the source folder's own name. For
                            // SourceDirectory C:\data\logs the segment is \logs, so file
                            // C:\data\logs\a\b.txt becomes \logs\a\b.txt. IndexOf takes the first
                            // occurrence of that segment in the file path. A SourceDirectory with
                            // no separator makes LastIndexOf return -1 and Substring throw, and
                            // the catch then reports it.
                            var file1 = file.Substring(file.IndexOf(
                                input.SourceDirectory.Substring(input.SourceDirectory.LastIndexOf(Path.DirectorySeparatorChar)),
                                StringComparison.Ordinal));
                            // Entries are stamped with the current local time, not the file's own
                            // time.
                            var zipEntry = new ZipEntry(file1) { DateTime = DateTime.Now };
                            zipOutputStream.PutNextEntry(zipEntry);

                            result.Progress = ReportProgress($"Zipping '{file1}'", "ZipAsync");

                            // Zipping file
                            using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                // FileShare.ReadWrite lets a file still open for writing elsewhere
                                // be read. The buffer is reused across files, and the loop ends
                                // after the zero-length read, whose zero-byte write adds nothing.
                                int sourceBytes;
                                do
                                {
                                    sourceBytes = await fileStream.ReadAsync(buffer, 0, buffer.Length, token);
                                    await zipOutputStream.WriteAsync(buffer, 0, sourceBytes, token);

                                } while (sourceBytes > 0);
                            }
                            // Fin zipping file

                            result.ZippedFiles.Add(file);
                        }

                        // Finish writes the archive's closing directory, and it runs after a
                        // cancellation break too, so a cancelled run leaves a complete archive of
                        // the files zipped so far.
                        zipOutputStream.Finish();
                    }

                    // Only a Warning state is kept here before Completed is reported.
                    result.Progress = token.IsCancellationRequested
                        ? ReportCancellationRequested("ZipAsync")
                        : result.Progress.State == OperationState.Warning
                            ? result.Progress
                            : ReportCompleted("Zipping completed.", "ZipAsync");

                    return result;
                }
                catch (Exception e)
                {
                    result.Progress = ReportException(e, callerName: "ZipAsync");
                }
            else
                result.Progress = ReportInvalidInput(inputValidation, callerName: "ZipAsync");

            return result;
        }
    }
}
