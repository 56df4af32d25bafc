using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Contract.RequirementsChecker.Operations;
using Core.Service.RequirementsChecker.Operations;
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
            var source = Path.Combine(root, "logs");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.log"), "first");
            File.WriteAllText(Path.Combine(source, "b.log"), "second");
            try
            {
                var zipService = new ZipService();
                var zipped = await zipService.ZipAsync(new ZipInput { SourceDirectory = source, SearchPattern = "*.log", ZipFilePath = Path.Combine(root, "logs.zip") }, CancellationToken.None);
                Assert.Equal(OperationState.Completed, zipped.Progress.State);
                Assert.Equal(2, zipped.ZippedFiles.Count);

                var target = Path.Combine(root, "out");
                var unzipped = await zipService.UnZipAsync(new UnzipInput { SourceFilePath = Path.Combine(root, "logs.zip"), DestinationDirectory = target }, CancellationToken.None);
                Assert.Equal(OperationState.Completed, unzipped.Progress.State);

                Assert.Equal(new[] { ("a.log", "first"), ("b.log", "second") },
                    Directory.GetFiles(Path.Combine(target, "logs")).OrderBy(f => f).Select(f => (Path.GetFileName(f), File.ReadAllText(f))));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
