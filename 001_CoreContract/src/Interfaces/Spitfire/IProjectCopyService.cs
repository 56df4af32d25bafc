/*
 * Declares copying project items: listing the items of a project for the given extensions, and
 * copying asynchronously from copy parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Common.Enumerations;
using Core.Contract.Spitfire.DataTransferObjects;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IProjectCopyService
    {
        IList<SpitfireItemContract> GetPRODByProject(Project project, SpitfireExtensions spitfireExtensions);

        Task Copy(CopyProdrParams copyProdrParams);
    }
}
