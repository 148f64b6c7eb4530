/*
 * Declares writing an object to an XmlElement, and initializing it again from one with a context.
 */
namespace DALMELIO.Models.Base.Persistence
{
    using System.Xml;

    public interface ISerializableData
    {
        string TypeName { get; }
        XmlElement Serialize(XmlDocument xmlDoc);
        void Initailize(XmlElement xmlElement, object context);
    }
}
