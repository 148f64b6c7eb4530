/*
 * Pairs a persisted type name with the delegate that writes such an object to an XmlElement and
 * the delegate that rebuilds it from one, so SerializeHelper can dispatch on the name.
 */
using System;
using System.Xml;

namespace DALMELIO.Models.Base.Persistence
{
    public class  SerializableInfo
    {
        public string TypeName{get;private set;}
        public Func<ISerializableData,XmlDocument,XmlElement> Serialize{get;private set;}
        public Func<object,XmlElement,ISerializableData> Deserialize{get;private set;}
        public SerializableInfo(string typeName, Func<ISerializableData, XmlDocument,XmlElement> toXml,Func<object,XmlElement,ISerializableData> toObject)
        {
            Deserialize = toObject;
            Serialize = toXml;
            TypeName = typeName;
        }
    }
}
