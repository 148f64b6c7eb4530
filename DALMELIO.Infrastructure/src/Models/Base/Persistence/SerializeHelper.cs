/*
 * Converts persisted objects to and from XML by dispatching on their type name to delegates
 * registered through Register. It also supplies attribute helpers that write values with the
 * invariant culture and read them back with a caller-supplied default for missing or unparsable
 * text. A pair of JSON helpers built on DataContractJsonSerializer logs failures and returns an
 * empty string or null. Compress and Decompress convert between a string and its UTF-8 bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Globalization;
using DALMELIO.Core.Enums;

namespace DALMELIO.Models.Base.Persistence
{
    public class SerializeHelper
    {
        public static readonly string VersionKey = "Version";
        public static readonly Version Version1 = new Version(1, 0, 0, 0);
        public static readonly Version Version2 = new Version(1, 0, 0, 1);
        /// <summary>
        /// CurrentVersion has the same value as Version2, so comparing against either gives the
        /// same result.
        /// </summary>
        public static readonly Version CurrentVersion = new Version(1, 0, 0, 1);

        /// <summary>
        /// Searched linearly by TypeName on every Serialize and DeSerialize call.
        /// </summary>
        private static readonly IList<SerializableInfo> SerializableInfos = new List<SerializableInfo>();

        public static void Register(string typeName, Func<ISerializableData, XmlDocument,XmlElement> toXml, Func<object, XmlElement, ISerializableData> toObject)
        {
            // The first registration for a type name wins; later calls with the same name are
            // ignored without error.
            if (SerializableInfos.All(x => x.TypeName != typeName))
            {
                SerializableInfos.Add(new SerializableInfo(typeName, toXml, toObject));
            }
        }


        /// <summary>
        /// Returns null when no delegate is registered for the object's TypeName, so callers must
        /// handle a missing element.
        /// </summary>
        public static XmlElement Serialize(ISerializableData obj, XmlDocument xmlDoc)
        {
            string typeName = obj.TypeName;
            SerializableInfo info = SerializableInfos.FirstOrDefault(x => x.TypeName == typeName);
            if (info != null)
            {
                return info.Serialize(obj, xmlDoc);
            }

            return null;
        }

        public static ISerializableData DeSerialize(object context, XmlElement xml)
        {
            if (xml != null)
            {              
                // The type name is read from the element's "TypeName" attribute, which the
                // registered Serialize delegate is expected to have written.
                var aAttrib = xml.Attributes["TypeName"];
                string typeName = aAttrib.Value;

                SerializableInfo info = SerializableInfos.FirstOrDefault(x => x.TypeName == typeName);
                if (info != null)
                {
                    return info.Deserialize(context, xml);
                }
            }
            // Null input and unregistered type names both yield null.
            return null;
        }

        public static XmlAttribute CreateAttribute(XmlDocument document, string id, string value)
        {
            var attri = document.CreateAttribute(id);
            attri.Value = value;
            return attri;
        }

        public static XmlAttribute CreateAttribute(XmlDocument document, string id, int value)
        {
            // Invariant formatting keeps numbers free of culture-specific separators, so 1234 is
            // always written as "1234".
            return CreateAttribute(document, id, value.ToString(CultureInfo.InvariantCulture));
        }

        public static XmlAttribute CreateAttribute(XmlDocument document, string id, bool value)
        {
            return CreateAttribute(document, id, value.ToString(CultureInfo.InvariantCulture));
        }
        public static XmlAttribute CreateAttribute(XmlDocument document, string id, float value)
        {
            return CreateAttribute(document, id, value.ToString(CultureInfo.InvariantCulture));
        }

        public static XmlAttribute CreateAttribute(XmlDocument document, string id, Guid value)
        {
            // Written in the default Guid format that Guid.TryParse reads back.
            return CreateAttribute(document, id, value.ToString());
        }

        public static XmlAttribute CreateAttribute(XmlDocument document, string id, double value)
        {
            // With the invariant culture, 1.5 is written as "1.5" rather than "1,5", which matches
            // the invariant parse in the double reader.
            return CreateAttribute(document, id, value.ToString(CultureInfo.InvariantCulture));
        }

        public static XmlAttribute CreateAttribute(XmlDocument document, string id, Unit value)
        {
            // Stores the enum name, which the Unit reader turns back into a value with
            // Enum.TryParse.
            return CreateAttribute(document, id, value.ToString());
        }

        public static XmlAttribute CreateAttribute(XmlDocument document, string id, DateTime value)
        {
            return CreateAttribute(document, id, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string ParseAttributeValue(XmlElement element, string id, string defaultValue = null)
        {
            return ParseAttributeValue(element.Attributes[id], defaultValue);
        }
        public static string ParseAttributeValue(XmlAttribute attribute, string defaultValue = null)
        {
            // A missing attribute returns the default, while a present but empty attribute returns
            // its empty value.
            return attribute != null ? attribute.Value : defaultValue;
        }


        public static bool ParseAttributeValue(XmlElement element, string id, bool defaultValue)
        {           
            // Asking for string.Empty as the default lets a missing attribute and an empty one
            // fall into the same default branch below.
            string typeValue = ParseAttributeValue(element, id, string.Empty);
            if (!string.IsNullOrEmpty(typeValue))
            {
                bool result;
                // bool.TryParse ignores case, so "True", "true" and "TRUE" all read as true; any
                // other text such as "1" gives the default.
                if (!bool.TryParse(typeValue, out result))
                    result = defaultValue;
                return result;
            }
            return defaultValue;
        }

        public static int ParseAttributeValue(XmlElement element, string id, int defaultValue)
        {
            string typeValue = ParseAttributeValue(element, id, string.Empty);
            if (!string.IsNullOrEmpty(typeValue))
            {
                int result;
                // Parsed with int.TryParse's default integer style, so "12" gives 12, while "1.5"
                // or "1,000" gives the default.
                if (!int.TryParse(typeValue, out result))
                    result = defaultValue;
                return result;
            }
            return defaultValue;
        }

        public static double ParseAttributeValue(XmlElement element, string id, double defaultValue)
        {
            string typeValue = ParseAttributeValue(element, id, string.Empty);
            if (!string.IsNullOrEmpty(typeValue))
            {
                double result;
                // Allows exponents and thousands separators in invariant form, so "1,234.5" reads
                // as 1234.5 and "1e3" as 1000.
                if (!double.TryParse(typeValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                    result = defaultValue;
                return result;
            }
            return defaultValue;
        }

        public static Guid ParseAttributeValue(XmlElement element, string id, Guid defaultValue)
        {
            string typeValue = ParseAttributeValue(element, id, string.Empty);
            if (!string.IsNullOrEmpty(typeValue))
            {
                Guid result;
                if (!Guid.TryParse(typeValue, out result))
                    result = defaultValue;
                return result;
            }
            return defaultValue;
        }

        public static float ParseAttributeValue(XmlElement element, string id, float defaultValue)
        {
            string typeValue = ParseAttributeValue(element, id, string.Empty);
            if (!string.IsNullOrEmpty(typeValue))
            {
                float result;
                if (!float.TryParse(typeValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                    result = defaultValue;
                return result;
            }
            return defaultValue;
        }

        public static Unit ParseAttributeValue(XmlElement element, string id, Unit defaultValue)
        {
            string typeValue = ParseAttributeValue(element, id, string.Empty);
            if (!string.IsNullOrEmpty(typeValue))
            {
                Unit result;
                // Enum.TryParse is case-sensitive here and also accepts numeric strings that it
                // converts to the underlying value.
                if (!Enum.TryParse(typeValue, out result))
                    result = defaultValue;
                return result;
            }
            return defaultValue;
        }

        public static DateTime ParseAttributeValue(XmlElement element, string id, DateTime defaultValue)
        {
            string typeValue = ParseAttributeValue(element, id, string.Empty);
            DateTime time;
            if (!string.IsNullOrEmpty(typeValue) && DateTime.TryParse(typeValue, CultureInfo.InvariantCulture,DateTimeStyles.None, out time))
            {
                // Text without zone information is taken to be UTC already, so the conversion
                // below leaves its clock value unchanged.
                if (time.Kind == DateTimeKind.Unspecified)
                {
                    time = DateTime.SpecifyKind(time, DateTimeKind.Utc);
                }

                // Local times, such as those parsed from text with an offset, are converted, so
                // every parsed value returned has Kind Utc.
                time = time.ToUniversalTime();
                return time;
            }
            return defaultValue;
        }

        #region Json小
        /// <summary>
        /// Serializes with the object's runtime type. knownTypes lists the extra types that may
        /// appear in polymorphic members. Any failure, including a null obj, is logged and yields
        /// an empty string.
        /// </summary>
        public static string JsonSerialize(object obj, IList<Type> knownTypes = null)
        {           
            using (var ms = new MemoryStream())
            {
                try
                {
                    DataContractJsonSerializer serializer;
                    if (knownTypes != null)
                    {
                        serializer = new DataContractJsonSerializer(obj.GetType(), knownTypes);
                    }
                    else
                    {
                        serializer = new DataContractJsonSerializer(obj.GetType());
                    }

                    serializer.WriteObject(ms, obj);

                    // The serializer writes UTF-8, so decoding with the same encoding gives the
                    // JSON text.
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
                catch (Exception ex)
                {
                    Core.Logger.WriteLineError("Serialize failed. {0}", ex.Message);
                    return string.Empty;
                }
            }      
        }

        public static object JsonDeSerialize(Type type, string text)
        {
            using (var ms = new MemoryStream())
            {
                try
                {
                    byte[] bytesBuffer = Encoding.UTF8.GetBytes(text);
                    ms.Write(bytesBuffer, 0, bytesBuffer.Length);
                    // The stream must be rewound after writing; otherwise ReadObject would start
                    // at the end and fail.
                    ms.Position = 0;
                    var serializer = new DataContractJsonSerializer(type);
                    return serializer.ReadObject(ms);
                }
                catch (Exception ex)
                {
                    Core.Logger.WriteLineError("DeSerialize failed. {0}", ex.Message);
                    // Bad JSON, a null text or a type mismatch is logged and returns null rather
                    // than throwing.
                    return null;
                }
            }       
        }
        #endregion

        public static byte[] Compress(string xml)
        {
            // Only encodes the string as UTF-8 bytes; Decompress applies the reverse conversion.
            return Encoding.UTF8.GetBytes(xml);
        }

        public static string Decompress(byte[] arry)
        {
            return Encoding.UTF8.GetString(arry);
        }
    }
}
