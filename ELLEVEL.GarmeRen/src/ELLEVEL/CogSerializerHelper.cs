/*
 * Stores Cognex VisionPro objects as Base64 text, either as a plain string or inside a CDATA
 * section under an "EVRINEXFile" XML root in a file. Saving runs CogSerializer with the binary
 * formatter into a memory stream and then encodes the bytes; loading decodes and deserializes in
 * reverse. Both load methods return null on any exception, while the save methods let exceptions
 * propagate.
 */
using Cognex.VisionPro;
using System;
using System.Xml.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
 

namespace ELLEVEL
{
    public static class CogSerializerHelper
    {
        public static void SaveObjectToFile(object obj, string filePath, bool saveAll = false)
        {
            // The saveAll flag chooses the All or the Minimum serialization options;
            // LoadObjectFromFile passes no mode, so loading uses the Minimum default.
            XElement element = new XElement("EVRINEXFile", new XCData(SaveObjectToString(obj, saveAll ? CogSerializationOptionsConstants.All : CogSerializationOptionsConstants.Minimum)));
            element.Save(filePath);
        }

        public static object LoadObjectFromFile(string filePath)
        {
            try
            {
                XElement element = XDocument.Load(filePath).Root as XElement;
                // Expects the root's first node to be CDATA; any other node makes the cast yield
                // null, the Value access throws, and the catch returns null.
                return LoadObjectFromString((element.FirstNode as XCData).Value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string SaveObjectToString(object obj, CogSerializationOptionsConstants mode = CogSerializationOptionsConstants.Minimum)
        {
            string ret = string.Empty;
            // A null object gives an empty string, which LoadObjectFromString turns back into
            // null.
            if (obj != null)
            {
                using (Stream stream = new MemoryStream())
                {
                    CogSerializer.SaveObjectToStream(obj, stream, typeof(BinaryFormatter), mode);
                    byte[] byteToBase64 = new byte[stream.Length];
                    // Rewinds the stream so the read starts at the first serialized byte.
                    stream.Position = 0;
                    stream.Read(byteToBase64, 0, byteToBase64.Length);
                    stream.Flush();
                    stream.Close();
                    ret = Convert.ToBase64String(byteToBase64);
                }
            }
            return ret;
        }

        public static object LoadObjectFromString(string content, CogSerializationOptionsConstants mode = CogSerializationOptionsConstants.Minimum)
        {
            try
            {
                object ret = null;
                // Null or empty content skips deserialization and returns null.
                if (!string.IsNullOrEmpty(content))
                {
                    byte[] base64ToByte = Convert.FromBase64String(content);
                    using (MemoryStream stream = new MemoryStream(base64ToByte))
                    {
                        ret = CogSerializer.LoadObjectFromStream(stream, typeof(BinaryFormatter), mode);
                    }
                }
                return ret;
            }
            catch
            {
                // Malformed Base64 or a deserialization failure ends here as null.
                return null;
            }
        }
    }
}
