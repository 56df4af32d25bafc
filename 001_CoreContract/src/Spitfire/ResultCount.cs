/*
 * Holds a count attached to one result header's identifier.
 */
namespace Core.Contract.Spitfire
{
    public class ResultCount
    {
        public int ResultHeaderId { get; set; }

        public int Count { get; set; }
    }
}
