namespace Core.Contract.Interfaces
{
    /// <summary>Exports features to a delimited text file.</summary>
    public interface ITextFileExporter : IExporter
    {
    }

    /// <summary>Exports features to a shapefile.</summary>
    public interface IShapeFileExporter : IExporter
    {
    }
}
