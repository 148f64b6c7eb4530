/*
 * Persists VisionPro objects as Base64 text, returned either as a string or wrapped in an XML
 * file. Saving runs the object through CogSerializer into a memory stream with a BinaryFormatter,
 * Base64-encodes the bytes, and for files places that text in a CDATA section under one root
 * element. Loading runs the same chain backwards: read the root's first node as CDATA, decode the
 * Base64, then deserialize. Both load methods catch every exception and return null, so null
 * stands for empty input as well as any failure.
 */
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using Cognex.VisionPro;

namespace ELLEVEL
{
    public static class CogSerializerHelper
    {
        /// <summary>
        /// Zero sets no option flags; both string methods use it unless the caller passes another
        /// mode.
        /// </summary>
        private const CogSerializationOptionsConstants DefaultOptions = 0;
        /// <summary>
        /// Used only when SaveObjectToFile is called with saveAll set to true.
        /// </summary>
        private const CogSerializationOptionsConstants SaveAllOptions = (CogSerializationOptionsConstants)1793;

        /// <summary>
        /// 将对象保存为XML文件
        /// </summary>
        /// <param name="obj">要保存的CogSerializable派生类对象</param>
        /// <param name="filePath">保存路径</param>
        /// <param name="saveAll">是否保存所有数据</param>
        public static void SaveObjectToFile(object obj, string filePath, bool saveAll = false)
        {
            // A null obj still produces a file, because SaveObjectToString returns an empty string
            // for null.
            XElement root = new XElement("JaldeliaVisionTool", new XCData(SaveObjectToString(obj, saveAll ? SaveAllOptions : DefaultOptions)));
            root.Save(filePath);
        }

        /// <summary>
        /// 从XML文件加载对象
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>反序列化后的对象</returns>
        public static object LoadObjectFromFile(string filePath)
        {
            try
            {
                XElement a = XDocument.Load(filePath).Root;
                // If the first node is not CDATA, the as-cast gives null and reading Value throws,
                // which the catch turns into a null result. Loading always uses the default
                // options, whatever mode was used to save.
                return LoadObjectFromString((a.FirstNode as XCData).Value);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 将对象序列化为Base64字符串
        /// </summary>
        public static string SaveObjectToString(object obj, CogSerializationOptionsConstants mode = DefaultOptions)
        {
            string result = string.Empty;
            if (obj != null)
            {
                using (System.IO.Stream stream = new System.IO.MemoryStream())
                {
                    CogSerializer.SaveObjectToStream(obj, stream, typeof(BinaryFormatter), mode);
                    // After saving, the stream position is at the end, so it is rewound before the
                    // whole buffer is read back.
                    byte[] bytes = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(bytes, 0, bytes.Length);
                    stream.Flush();
                    stream.Close();
                    result = Convert.ToBase64String(bytes);
                }
            }
            // A null obj yields string.Empty, not null.
            return result;
        }

        /// <summary>
        /// 从Base64字符串加载对象
        /// </summary>
        public static object LoadObjectFromString(string content, CogSerializationOptionsConstants mode = DefaultOptions)
        {
            try
            {
                object result = null;
                if (!string.IsNullOrEmpty(content))
                {
                    // Text that is not valid Base64 throws here and ends in the catch, so the
                    // method returns null.
                    byte[] bytes = Convert.FromBase64String(content);
                    using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes))
                    {
                        result = CogSerializer.LoadObjectFromStream(memStream, typeof(BinaryFormatter), mode);
                    }
                }
                return result;
            }
            catch
            {
                return null;
            }
        }
    }
}
