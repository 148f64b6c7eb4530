using System.Xml.Linq;

namespace DALMELIO.Core
{
    /// <summary>
    /// Records round-trip through XElement; Deserialize should accept what Serialize produced.
    /// </summary>
    public interface IRecord
    {
        /// <summary>
        /// Save the record to XElement
        /// </summary>
        /// <returns></returns>
        XElement Serialize();

        void Deserialize(XElement xml);
    }
}
