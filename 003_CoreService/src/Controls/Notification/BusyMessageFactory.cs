/*
 * Returns a new BusyMessage on each call, so every busy notification gets its own GUID.
 */
using Core.Contract.Controls.Notification;

namespace Core.Service.Controls.Notification
{
    public class BusyMessageFactory : IBusyMessageFactory
    {
        public IBusyMessage Create()
        {
            return new BusyMessage();
        }
    }
}
