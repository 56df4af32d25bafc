/*
 * Contract for the running program's path, product name and version text.
 */
namespace Core.Common.AppProperties
{
    public interface IAppPropertiesService
    {
        string ExecutablePath { get; }
        string ProductName { get; }
        string Version { get; }
    }
}
