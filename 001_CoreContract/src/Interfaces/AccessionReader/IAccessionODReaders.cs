using Core.Contract.Spitfire;

namespace Core.Contract.Interfaces.AccessionReader
{
    /// <summary>Reads origin sets, with their points, from an Accession database.</summary>
    public interface IAccessionOriginReader : IAccessionReader<ODHeader<OriginContract>>
    {
    }

    /// <summary>Reads destination sets, with their points, from an Accession database.</summary>
    public interface IAccessionDestinationReader : IAccessionReader<ODHeader<DestinationContract>>
    {
    }
}
