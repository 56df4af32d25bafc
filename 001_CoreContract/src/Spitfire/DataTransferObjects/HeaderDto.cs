/*
 * Pairs a numeric Id with a display Name, settable through the constructor or the properties.
 */
namespace Core.Contract.Spitfire.DataTransferObjects
{
    public class HeaderDto
    {
        public HeaderDto(int id, string name)
        {
            Name = name;
            Id = id;
        }

        public HeaderDto()
        {
        }

        public string Name { get; set; }

        public int Id { get; set; }
    }
}
