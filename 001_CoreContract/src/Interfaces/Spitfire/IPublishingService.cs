/*
 * Declares adding, loading and removing publish templates; a template is removed by its Guid
 * alone.
 */
using Core.Contract.Publishing;

using System;
using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IPublishingService
    {
        void AddTemplate(PublishTemplate template);
        void RemoveTemplate(Guid templateId);
        IEnumerable<PublishTemplate> LoadTemplates();
    }
}
