/*
 * Writes settings and XML files through one shared save path: one save at a time, the folder is
 * created when missing, and the previous file is kept aside until the new one is written, so a
 * failed save leaves the old content in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Core.Contract;
using Core.Contract.Data.IO;
using Core.Contract.Spitfire;
using ExtendedXmlSerializer;

namespace GARLELIO.Services.Data.IO
{
    public class SafeWriterService : ISafeWriterService
    {
        /// <summary>
        /// The lock is static, so saves from every instance in this process wait on each other,
        /// even for different paths.
        /// </summary>
        private static readonly object SaveLock = new object();

        public SafeWriterService(IFileService fileService, IDirectoryService directoryService)
        {
            FileService = fileService;
            DirectoryService = directoryService;
        }

        protected IFileService FileService { get; }
        protected IDirectoryService DirectoryService { get; }

        /// <summary>
        /// These two write through XDocument and XElement directly, not through FileService, but
        /// still get the lock and the backup.
        /// </summary>
        public void SaveDocument(XDocument document, string savingPath) => DoSave(savingPath, () => document.Save(savingPath));

        public void SaveElement(XElement element, string savingPath) => DoSave(savingPath, () => element.Save(savingPath));

        public void SaveProjections(string savingPath, List<ProjectionContract> projectionContracts) => DoSave(savingPath, () =>
        {
            using (var stream = FileService.Create(savingPath))
            {
                new XmlSerializer(typeof(List<ProjectionContract>)).Serialize(stream, projectionContracts);
            }
        });

        public void SaveSettings(IExtendedXmlSerializer xmlSerializer, string savingPath, DefaultSettings defaultSettings) => DoSave(savingPath, () =>
        {
            using (var stream = FileService.Create(savingPath))
            {
                xmlSerializer.Serialize(stream, defaultSettings);
            }
        });

        public void DoSave(string savingPath, Action specificSavingAction)
        {
            lock (SaveLock)
            {
                // A bare file name has an empty directory part, so no folder is created and the
                // path is relative to the current directory.
                var directory = Path.GetDirectoryName(savingPath);
                if (!string.IsNullOrEmpty(directory) && !DirectoryService.Exists(directory))
                    DirectoryService.CreateDirectory(directory);

                // For settings.xml the backup is settings.xml.bak. An earlier backup with that
                // name is overwritten.
                var backupPath = savingPath + ".bak";
                var hadFile = FileService.Exists(savingPath);
                if (hadFile)
                    FileService.Copy(savingPath, backupPath, true);

                try
                {
                    // The save actions create or overwrite the target, so a failure partway can
                    // leave a cut-off file. The backup exists to replace it.
                    specificSavingAction();
                }
                catch
                {
                    // The old content is copied back before the exception is rethrown unchanged.
                    // With no earlier file there is nothing to restore, and whatever was written
                    // stays.
                    if (hadFile)
                        FileService.Copy(backupPath, savingPath, true);
                    throw;
                }
                finally
                {
                    // The backup is removed after both success and failure, after any restore copy
                    // has run.
                    if (hadFile)
                        FileService.Delete(backupPath);
                }
            }
        }
    }
}
