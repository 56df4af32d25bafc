/*
 * Engine editions with fixed values. None follows Commercial, so it equals 3.
 */
namespace GARLELIO.Services.Data.Contract
{
    public enum DbEngineEdition
    {
        LocalDb = 0,
        Express = 1,
        Commercial = 2,
        None,
    }
}
