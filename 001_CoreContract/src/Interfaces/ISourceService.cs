/*
 * Declares a check that returns which of the selected file paths are not supported.
 */
using System.Collections.Generic;

namespace Core.Contract.Interfaces
{
    public interface ISourceService
    {
        IEnumerable<string> GetUnsupportedFiles(string[] selectedFiles);
    }
}
