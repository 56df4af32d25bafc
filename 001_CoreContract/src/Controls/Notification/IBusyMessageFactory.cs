/*
 * Produces new IBusyMessage instances, one for each busy operation.
 */
namespace Core.Contract.Controls.Notification
{
    public interface IBusyMessageFactory
    {
        IBusyMessage Create();
    }
}
