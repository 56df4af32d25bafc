// Replacement for the Hardware.Info library (HardwareInfo.Ping only), written for this project from its callers.
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Hardware.Info
{
    public class HardwareInfo
    {
        /// <summary>
        /// Pings hostNameOrAddress in the background and always calls onPingComplete once: true on a
        /// successful reply, false on any other status or error.
        /// </summary>
        public static void Ping(string hostNameOrAddress, Action<bool> onPingComplete)
        {
            Task.Run(() =>
            {
                bool success;
                try
                {
                    using (var ping = new System.Net.NetworkInformation.Ping())
                    {
                        success = ping.Send(hostNameOrAddress, 5000)?.Status == IPStatus.Success;
                    }
                }
                catch (Exception)
                {
                    success = false;
                }

                onPingComplete?.Invoke(success);
            });
        }
    }
}
