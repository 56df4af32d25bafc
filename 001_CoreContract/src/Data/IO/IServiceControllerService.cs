/*
 * Lists Windows services as an array of WindowsServiceInfo.
 */
namespace Core.Contract.Data.IO
{
    public interface IServiceControllerService
    {
        WindowsServiceInfo[] GetServices();
    }
}
