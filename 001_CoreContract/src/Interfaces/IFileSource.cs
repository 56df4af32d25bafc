/*
 * Exposes the file paths behind a source as a string array.
 */
namespace Core.Contract.Interfaces
{
    public interface IFileSource
    {
        string[] Files { get; }
    }
}
