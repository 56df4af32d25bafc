/*
 * Pairs a Windows service name with its ServiceController status value.
 */
using System.ServiceProcess;

namespace Core.Contract.Data.IO
{
    public class WindowsServiceInfo
    {
        public string ServiceName { get; set; }

        public ServiceControllerStatus Status { get; set; }
    }
}
