/*
 * Declares per-file storage of project DTOs keyed by Guid: lookup, listing, add-or-update and
 * delete, each given the location of the XML file. T must derive from ProjectXmlDto.
 */
using System;
using System.Collections.Generic;
using Core.Contract.Spitfire.DataTransferObjects;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IProjectXmlDtoService<T> where T : ProjectXmlDto
    {
        T SingleOrDefault(string xmlFileLocation, Guid guid);

        IEnumerable<T> GetAll(string xmlFileLocation);

        void AddOrUpdate(string xmlFileLocation, T projectXmlDto);

        void Delete(string xmlFileLocation, Guid guid);
    }
}
