/*
 * Declares writing a text file from one string or from a list of strings, and appending text to an
 * existing file.
 */
using System.Collections.Generic;

namespace Core.Contract.Interfaces
{
    public interface IFileWriterService
    {
        void WriteToText(string fileName, string text, bool withOpening = false);

        void WriteToText(string fileName, List<string> text, bool withOpening = false);

        void AppendTextFile(string fileName, string p);
    }
}
