// Stand-in for the ECO framework's object representation (Eco.ObjectRepresentation).
namespace Eco.ObjectRepresentation
{
    public interface IElement
    {
        object AsObject { get; set; }
    }
}
