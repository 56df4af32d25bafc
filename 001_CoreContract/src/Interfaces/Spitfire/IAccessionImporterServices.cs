namespace Core.Contract.Interfaces.Spitfire
{
    /// <summary>Imports public transport networks from an Accession database.</summary>
    public interface IPTNetworkAccessionImporterService : IAccessionImporterService
    {
    }

    /// <summary>Imports origin sets from an Accession database.</summary>
    public interface IOriginAccessionImporterService : IAccessionImporterService
    {
    }

    /// <summary>Imports destination sets from an Accession database.</summary>
    public interface IDestinationAccessionImporterService : IAccessionImporterService
    {
    }
}
