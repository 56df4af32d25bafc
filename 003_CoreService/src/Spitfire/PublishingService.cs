/*
 * Keeps publishing templates as one XML-serialized list in an application data file named by
 * settings. Each method resolves the serializer and file path afresh. Adding and removing load the
 * whole list, change it and rewrite the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Publishing;
using Core.Service;
using Core.Common;
using Core.Contract.Properties;

namespace Core.Service.Spitfire
{
    public class PublishingService: BaseService, IPublishingService
    {
        public void AddTemplate(PublishTemplate template)
        {
            List<PublishTemplate> all_templates = LoadTemplates().ToList();
            // A template whose Id is already stored is ignored and the file is not rewritten; a
            // new one goes to the front of the list.
            if (all_templates.All(l => l.Id != template.Id))
            {
                all_templates.Insert(0, template);
                IXMLSerializerService<List<PublishTemplate>> templateIOService = AutofacDependencyInjector.ResolveService<IXMLSerializerService<List<PublishTemplate>>>();
                string templatesFilePath = GeneralConfiguration.GetFullApplicationDataFilePath(Settings.Default.PublishingTemplatesFilename);
                templateIOService.Save(all_templates, templatesFilePath);
            }
        }

        public IEnumerable<PublishTemplate> LoadTemplates()
        {
            IXMLSerializerService<List<PublishTemplate>> templateIOService = AutofacDependencyInjector.ResolveService<IXMLSerializerService<List<PublishTemplate>>>();
            string templatesFilePath = GeneralConfiguration.GetFullApplicationDataFilePath(Settings.Default.PublishingTemplatesFilename);
            // AddTemplate goes through this method, while RemoveTemplate loads the same file
            // directly, so both see the same stored list.
            return templateIOService.Load(templatesFilePath);
            
        }

        public void RemoveTemplate(Guid templateId)
        {
            IXMLSerializerService<List<PublishTemplate>> templateIOService = AutofacDependencyInjector.ResolveService<IXMLSerializerService<List<PublishTemplate>>>();
            string templatesFilePath = GeneralConfiguration.GetFullApplicationDataFilePath(Settings.Default.PublishingTemplatesFilename);
            List<PublishTemplate> all_templates = templateIOService.Load(templatesFilePath);
            PublishTemplate first = all_templates.FirstOrDefault(l => l.Id == templateId);
            // Remove drops only the first entry with a matching Id, and the file is saved again
            // even when nothing matched.
            if (all_templates.Any(l => l.Id == templateId))
            {
                all_templates.Remove(first);
            }
            templateIOService.Save(all_templates, templatesFilePath);
        }
    }
}
