/*
 * Declares one contour band: a colour and a name tied to an upper bound value.
 */
namespace Core.Contract.Interfaces.Contour
{
    public interface IContourLevel
    {
        string Color { get; set; }

        double UpperValue { get; set; }

        string Name { get; set; }
    }
}
