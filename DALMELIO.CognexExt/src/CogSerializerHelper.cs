/*
 * Saves VisionPro objects through CogSerializer with the binary formatter, either to a file or as
 * a Base64 string, and loads them back; it also deep copies objects through the same serializer.
 * Loading from a string reverses saving to a string: decode the Base64, then deserialize with the
 * given options value.
 */
using Cognex.VisionPro;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;


namespace DALMELIO.CognexExt
{
    /// <summary>
    /// VPP工具序列化工具
    /// </summary>
    public static class CogSerializerHelper
    {
        /// <summary>
        /// 保存对象到文件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="filePath"></param>
        /// <param name="saveAll">为true时以精简模式保存</param>
        public static void SaveObjectToFile(object obj, string filePath, bool saveAll = false)
        {
            // FileMode.Create replaces any existing file, and FileShare.None keeps other handles
            // out while writing.
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
            {
                // When saveAll is true the Minimum options are passed; when false, 0 is passed.
                // The streaming context marks the output as persisted file data.
                CogSerializer.SaveObjectToStream(obj, fs, typeof(BinaryFormatter), saveAll ? CogSerializationOptionsConstants.Minimum : 0, StreamingContextStates.File | StreamingContextStates.Persistence);
                // Flush(true) also flushes operating-system buffers, so the bytes reach the disk
                // before the stream is disposed.
                fs.Flush(true);
            }
        }

        /// <summary>
        /// 从文件加载对象
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static object LoadObjectFromFile(string filePath)
        {
            return CogSerializer.LoadObjectFromFile(filePath);
        }

        /// <summary>
        /// 保存对象到字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static string SaveObjectToString(object obj, CogSerializationOptionsConstants mode = 0)
        {
            // A null object yields an empty string instead of an exception.
            var result = string.Empty;
            if (obj != null)
            {
                using (Stream stream = new MemoryStream())
                {
                    CogSerializer.SaveObjectToStream(obj, stream, typeof(BinaryFormatter), mode);
                    var data = new byte[stream.Length];
                    // Saving leaves the position at the end of the stream, so without this rewind
                    // Read would copy no bytes.
                    stream.Position = 0;
                    stream.Read(data, 0, data.Length);
                    stream.Flush();
                    stream.Close();
                    result = Convert.ToBase64String(data);
                }
            }
            return result;
        }

        /// <summary>
        /// 从字符串加载对象
        /// </summary>
        /// <param name="content"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static object LoadObjectFromString(string content, CogSerializationOptionsConstants mode = 0)
        {
            try
            {
                object obj = null;
                // Null or empty content skips deserialization and returns null.
                if (!string.IsNullOrEmpty(content))
                {
                    using (var stream = new MemoryStream(Convert.FromBase64String(content)))
                    {
                        obj = CogSerializer.LoadObjectFromStream(stream, typeof(BinaryFormatter), mode);
                    }
                }
                return obj;
            }
            catch
            {
                // Any failure, such as invalid Base64 or a deserialization error, also returns
                // null, so callers cannot tell it apart from empty input.
                return null;
            }

        }

        /// <summary>
        /// 深拷贝对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static object DeepCopyObject(object obj, CogSerializationOptionsConstants mode = 0)
        {
            return CogSerializer.DeepCopyObject(obj, mode);
        }

    }
}
