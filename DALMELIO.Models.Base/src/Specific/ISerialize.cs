/*
 * Round-trips an object through an XElement: Serialize writes it out and Deserialize reads it
 * back.
 */
using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific
{
    public interface ISerialize
    {
        XElement Serialize();

        void Deserialize(XElement ele);
    }
}
