/*
 * Writes text files for callers, creating missing folders and optionally opening the result. When
 * the target file is locked, the text goes to a new name with a GUID suffix instead. Every failure
 * is rethrown as a CoreGenericException built from the exception that AppLogger.GetInnerException
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Core.Common.Logger;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces;
using Core.Contract.Properties;
using MartinCostello.SqlLocalDb;
using PointMap;

namespace Core.Service.Exporters
{
    public class FileWriterService : IFileWriterService
    {
        private static string CheckFilenameAndDirectory(string fileName)
        {
            string directoryName = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            // A locked existing file is not overwritten: "report.csv" becomes "report_<guid>.csv"
            // in the same folder, and that new name is the one written and opened.
            if (File.Exists(fileName) && new FileInfo(fileName).IsFileLocked())
            {
                fileName = Path.Combine(Path.GetDirectoryName(fileName), $"{Path.GetFileNameWithoutExtension(fileName)}_{Guid.NewGuid()}{Path.GetExtension(fileName)}");
            }

            return fileName;
        }

        private static void OpenFile(string fileName)
        {
            // Temporary files are shown in Notepad; any other path is started directly.
            if (Path.GetExtension(fileName) == ".tmp")
            {
                Process.Start("notepad.exe", fileName);
                return;
            }

            Process.Start(fileName);
        }

        public void AppendTextFile(string fileName, string text)
        {
            try
            {
                // Appends to the given path as it stands, with no folder creation or locked-file
                // renaming; the file is created when absent.
                File.AppendAllText(fileName, text);
            }
            catch (Exception e)
            {
                e = AppLogger.GetInnerException(e);
                throw new CoreGenericException(e.Message, Common.Enumerations.Edition.Enterprise, e);
            }
        }

        public void WriteToText(string fileName, string text, bool withOpening = false)
        {
            try
            {
                fileName = CheckFilenameAndDirectory(fileName);

                File.WriteAllText(fileName, text);
                if (withOpening)
                {
                    OpenFile(fileName);
                }
            }
            catch (Exception e)
            {
                e = AppLogger.GetInnerException(e);
                throw new CoreGenericException(e.Message, Common.Enumerations.Edition.Enterprise, e);
            }
        }

        public void WriteToText(string fileName, List<string> text, bool withOpening = false)
        {
            try
            {
                fileName = CheckFilenameAndDirectory(fileName);

                // Each list item becomes one line, and each is followed by a line break.
                File.WriteAllLines(fileName, text);
                if (withOpening)
                {
                    OpenFile(fileName);
                }
            }
            catch (Exception e)
            {
                e = AppLogger.GetInnerException(e);
                throw new CoreGenericException(e.Message, Common.Enumerations.Edition.Enterprise, e);
            }
        }
    }
}
