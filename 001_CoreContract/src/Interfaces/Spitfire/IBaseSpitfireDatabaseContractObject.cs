/*
 * Declares the metadata that every stored header contract carries: an int header id and a Guid for
 * identity, naming, an item count, an active flag and two projection codes.
 */
using System;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IBaseSpitfireDatabaseContractObject
    {
        DateTime CreatedOn { get; set; }

        string Description { get; set; }

        int HeaderId { get; set; }

        string Name { get; set; }

        int NumberOfItems { get; set; }

        bool IsActive { get; set; }

        Guid Guid { get; set; }

        int InternalProjection { get; set; }

        int ExternalProjection { get; set; }
    }
}
