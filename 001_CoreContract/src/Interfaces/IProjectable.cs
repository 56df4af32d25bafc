/*
 * Declares an item whose projection arguments are used to start a ThinkGeo projection converter.
 */
using Core.Contract.Params;
using ThinkGeo.Core;

namespace Core.Contract.Interfaces
{
    public interface IProjectable
    {
        ProjectionConverter InitiateProjection();

        ProjectionArgs ProjectionArgs { get; }
    }
}
