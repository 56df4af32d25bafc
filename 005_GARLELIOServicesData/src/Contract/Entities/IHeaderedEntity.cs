/*
 * Requires an entity to expose a row status that can be read and set.
 */
namespace GARLELIO.Services.Data.Contract.Entities
{
    public interface IHeaderedEntity
    {
        RowStatus Status { get; set; }
    }
}
