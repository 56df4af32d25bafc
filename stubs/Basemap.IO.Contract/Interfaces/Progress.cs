// Replacement for the Basemap.IO library, written for this project from its callers.
namespace Basemap.IO.Contract.Interfaces.Progress
{
    /// <summary>Receives the progress of a long reading or writing job.</summary>
    public interface IProgressReporter
    {
        void Report(string message, double percentComplete);
    }
}
