/*
 * Packs one optional image and a set of named parameters into a single byte array framed by ASCII
 * head and tail markers, and unpacks such an array back. Image compression is delegated to an
 * instance taken from ICogService at construction; Pack and Unpack handle only the framing. The
 * layout is: head, total length, entry count, image count, parameter count, one 8-byte length per
 * entry, image bytes, each parameter's BinaryFormatter bytes, then tail. Integers are in the
 * machine's byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio
{
    public class PackingImage : IDisposable
    {
        public const string Head = "VPPackStart";
        public const string Tail = "VPPackEnd";
        private readonly BinaryFormatter _formatter = new BinaryFormatter();
        /// <summary>
        /// Stays null when no ICogService is available, and both PackData and UnpackData call it.
        /// </summary>
        private IPackingImageInstance _instance = null;

        public PackingImage()
        {
            ICogService cogSrv = ServiceManager.Instance.GetService<ICogService>();
            if (cogSrv != null)
            {
                _instance = cogSrv.CreatePackingImageInstance();
            }     
        }

        /// <summary>
        /// The image is compressed first and then framed together with the parameters; quality is
        /// passed to the compressor unchanged.
        /// </summary>
        public byte[] PackData(object image, Dictionary<string, object> parameters, bool needCompress, CompressFormat compressFormat = CompressFormat.FORMAT_BMP, long quality = 80L)
        {
            return Pack(_instance.CompressImage(image, needCompress, compressFormat, quality), parameters);
        }

        public void UnpackData(byte[] data, out object image, out Dictionary<string, object> parameters)
        {
            var unpacked = Unpack(data);
            image = _instance.UncompressImage(unpacked.Item1);
            parameters = unpacked.Item2;
        }

        private byte[] Pack(byte[] imageData, Dictionary<string, object> parameters)
        {
            byte[] headBytes = Encoding.UTF8.GetBytes(Head);
            byte[] tailBytes = Encoding.UTF8.GetBytes(Tail);
            // Is 1 when there is a non-empty image and 0 otherwise. It serves as both the image
            // count and the index where parameter lengths start in the length table.
            int imageOffset = (imageData != null && imageData.Length > 0)? 1 : 0;
            byte[] imageCntBytes = BitConverter.GetBytes(imageOffset); //是否有图片存在，当前只支持1张图片
            byte[] paraCntByte = BitConverter.GetBytes(parameters.Count);
            // Number of entries in the length table: the image, if any, plus every parameter.
            byte[] paramLengthCntBytes = BitConverter.GetBytes(imageOffset + parameters.Count);
            byte[][] bParams = parameters.Select(x =>
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Each key/value pair is serialized whole, matching the KeyValuePair<string,
                    // object> cast in Unpack.
                    _formatter.Serialize(ms, x);
                    return ms.ToArray();
                }
            }).ToArray();
            ulong[] lengthInfo = new ulong[imageOffset + parameters.Count];
            if (imageOffset > 0)
            {
                lengthInfo[0] = (ulong)imageData.Length;
            }
            for (int i = 0; i < bParams.Length; i++)
            {
                lengthInfo[imageOffset + i] = (ulong)bParams[i].Length;
            }
            byte[] lengths = lengthInfo.SelectMany(BitConverter.GetBytes).ToArray();

            // The 4 is the total-length field itself. With the 11-byte head, the 9-byte tail, a
            // 100-byte image and parameters of 50 and 60 bytes: 11 + 4 + 4 + 4 + 4 + 3 × 8 + 100 +
            // 110 + 9 = 270.
            int totalLength = headBytes.Length
                              + 4
                              + paramLengthCntBytes.Length
                              + imageCntBytes.Length
                              + paraCntByte.Length
                              + lengths.Length
                              + (imageData != null ? imageData.Length : 0)
                              + bParams.Sum(x => x.Length)
                              + tailBytes.Length;

            byte[] result = new byte[totalLength];
            int offset = 0;

            Buffer.BlockCopy(headBytes, 0, result, offset, headBytes.Length);
            offset += headBytes.Length;

            // The total length is written right after the head so Unpack can compare it with the
            // array's size.
            var tmpBytes = BitConverter.GetBytes(totalLength);
            Buffer.BlockCopy(tmpBytes, 0, result, offset, tmpBytes.Length);
            offset += tmpBytes.Length;

            Buffer.BlockCopy(paramLengthCntBytes, 0, result, offset, paramLengthCntBytes.Length);
            offset += paramLengthCntBytes.Length;

            Buffer.BlockCopy(imageCntBytes, 0, result, offset, imageCntBytes.Length);
            offset += imageCntBytes.Length;

            Buffer.BlockCopy(paraCntByte, 0, result, offset, paraCntByte.Length);
            offset += paraCntByte.Length;

            Buffer.BlockCopy(lengths, 0, result, offset, lengths.Length);
            offset += lengths.Length;

            if (imageOffset > 0)
            {
                Buffer.BlockCopy(imageData, 0, result, offset, imageData.Length);
                offset += imageData.Length;
            }
            foreach (var bytes in bParams)
            {
                Buffer.BlockCopy(bytes, 0, result, offset, bytes.Length);
                offset += bytes.Length;
            }

            Buffer.BlockCopy(tailBytes, 0, result, offset, tailBytes.Length);
            return result;
        }

        /// <summary>
        /// Checks the head, the tail and the stored total length before reading anything else, and
        /// throws ArgumentException on any mismatch.
        /// </summary>
        private (byte[], Dictionary<string, object>) Unpack(byte[] data)
        {
            byte[] headBytes = Encoding.UTF8.GetBytes(Head);
            byte[] tailBytes = Encoding.UTF8.GetBytes(Tail);
            int headerLen = headBytes.Length;
            int tailLen = tailBytes.Length;

            if (data.Length < headerLen + tailLen)
            {
                throw new ArgumentException("Invalid data");
            }

            for (int i = 0; i < headerLen; i++)
            {
                if (data[i] != headBytes[i])
                {
                    throw new ArgumentException("Invalid data");
                }
            }

            for (int i = 0; i < tailLen; i++)
            {
                if (data[data.Length - tailLen + i] != tailBytes[i])
                {
                    throw new ArgumentException("Invalid data");
                }
            }
            int offset = headerLen;
            int totalLength = BitConverter.ToInt32(data, offset);
            offset += 4;
            if (totalLength != data.Length)
            {
                throw new ArgumentException("Invalid data: total length incorrect");
            }
            int paramsCount = BitConverter.ToInt32(data, offset);
            offset += 4;
            // An entry count below 1 is rejected, so the data must hold an image or at least one
            // parameter.
            if (paramsCount < 1)
            {
                throw new ArgumentException("Invalid data");
            }
            int imageCnt = BitConverter.ToInt32(data, offset);
            offset += 4;

            // The parameter count is read only to step past it; the loop below works out the
            // parameters from the entry and image counts.
            int paramCnt = BitConverter.ToInt32(data, offset);
            offset += 4;
            var lengths = new ulong[paramsCount];
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = BitConverter.ToUInt64(data, offset);
                offset += 8;
            }

            byte[] imageData = null;
            // When an image is present, its length is the first table entry, and the parameters
            // follow it.
            if (imageCnt > 0)
            {
                int length = (int)lengths[0];
                if (length < 0 || length + headerLen + tailLen > data.Length)
                {
                    throw new ArgumentException("Invalid data");
                }

                imageData = new byte[length];
                Buffer.BlockCopy(data, offset, imageData, 0, length);
                offset += length;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Parameters occupy the table entries from imageCnt on. Each length is checked so it
            // cannot run past the array's end before its bytes are deserialized.
            for (int i = imageCnt; i < lengths.Length; i++)
            {
                int length = (int)lengths[i];
                if (length < 0 || length + offset > data.Length)
                {
                    throw new ArgumentException("Invalid data");
                }

                using (MemoryStream ms = new MemoryStream(data, offset, length))
                {
                    var kv = (KeyValuePair<string, object>)_formatter.Deserialize(ms);
                    parameters.Add(kv.Key, kv.Value);
                }
                offset += length;
            }

            return (imageData, parameters);
        }


        public void Dispose()
        {
           this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
