/*
 * Writes XML documents, elements, projection lists and serialised settings to a path.
 */
using Core.Contract.Spitfire;
using ExtendedXmlSerializer;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Core.Contract.Data.IO
{
    public interface ISafeWriterService
    {
        void SaveDocument(XDocument document, string savingPath);

        void SaveElement(XElement element, string savingPath);

        void SaveProjections(string savingPath, List<ProjectionContract> projectionContracts);

        void SaveSettings(IExtendedXmlSerializer xmlSerializer, string savingPath, DefaultSettings defaultSettings);

        /// <summary>
        /// DoSave takes the path together with an Action that carries out the write itself.
        /// </summary>
        void DoSave(string savingPath, Action specificSavingAction);
    }
}
