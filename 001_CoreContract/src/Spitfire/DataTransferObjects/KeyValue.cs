/*
 * Mutable pair of a string Id and a Title, with no change notification.
 */
namespace Core.Contract.Spitfire.DataTransferObjects
{
    public class KeyValue
    {
        public string Id { get; set; }
        public string Title { get; set; }


        public KeyValue()
        {

        }
    }
}
