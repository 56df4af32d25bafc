/*
 * Lists the Windows services through ServiceController, used to find installed SQL engines.
 */
using System.Linq;
using System.ServiceProcess;
using Core.Contract.Data.IO;

namespace GARLELIO.Services.Data.IO
{
    public class ServiceControllerService : IServiceControllerService
    {
        public WindowsServiceInfo[] GetServices() =>
            ServiceController.GetServices().Select(x => new WindowsServiceInfo { ServiceName = x.ServiceName, Status = x.Status }).ToArray();
    }
}
