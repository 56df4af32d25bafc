/*
 * Returns the paths whose extension FileHelper does not support. The query is deferred, so it runs
 * only when enumerated, and a null array throws at that point.
 */
namespace Core.Service
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Core.Contract.Interfaces;

    public class SourceService : ISourceService
    {
        public IEnumerable<string> GetUnsupportedFiles(string[] selectedFiles)
        {
            var unsupported = from filePath in selectedFiles
                              where FileHelper.IsSupportedFile(Path.GetExtension(filePath)) == false
                              select filePath;
            return unsupported;
        }
    }
}
