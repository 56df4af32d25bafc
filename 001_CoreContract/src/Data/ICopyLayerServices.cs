namespace Core.Contract.Data
{
    /// <summary>Copies origin sets between two project databases.</summary>
    public interface ICopyOriginService : IProjectLayerCopyService
    {
    }

    /// <summary>Copies destination sets between two project databases.</summary>
    public interface ICopyDestinationService : IProjectLayerCopyService
    {
    }

    /// <summary>Copies road networks between two project databases.</summary>
    public interface ICopyRoadNetworkService : IProjectLayerCopyService
    {
    }

    /// <summary>Copies census layers between two project databases.</summary>
    public interface ICopyCensusService : IProjectLayerCopyService
    {
    }

    /// <summary>Copies public transport networks between two project databases.</summary>
    public interface ICopyPTNetworkService : IProjectLayerCopyService
    {
    }
}
