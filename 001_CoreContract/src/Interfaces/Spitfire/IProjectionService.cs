/*
 * Declares reading the default projections, reading all projections filtered by isGridBased, and
 * saving a list of projections.
 */
using Core.Contract.Spitfire;
using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IProjectionService
    {
        List<ProjectionContract> GetDefaultProjections();

        List<ProjectionContract> GetAll(bool isGridBased);

        void Save(List<ProjectionContract> projectionContracts);
    }
}
