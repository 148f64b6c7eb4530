using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    public class PcdData
    {
        #region Consts
        /// <summary>
        /// header segment names
        /// </summary>
        protected const string SegVersion = "VERSION";
        protected const string SegFields = "FIELDS";
        protected const string SegSize = "SIZE";
        protected const string SegType = "TYPE";
        protected const string SegCount = "COUNT";
        protected const string SegWidth = "WIDTH";
        protected const string SegHeight = "HEIGHT";
        protected const string SegViewPoint = "VIEWPOINT";
        protected const string SegPoints = "POINTS";
        protected const string SegData = "DATA";

        

        /// <summary>
        /// regex to parse key value pair
        /// </summary>
        protected static readonly Regex HeaderRegex = new Regex(@"(\w+)\s+([\w\s\.]+)");
        #endregion

        private string _firstLine;

        /// <summary>
        /// the first line of pcd file
        /// </summary>
        public string FirsLine
        {
            get
            {
                if (string.IsNullOrEmpty(_firstLine))
                {
                    _firstLine = string.Format("# .PCD v{0} - Point Cloud Data file format", Version);
                }

                return _firstLine;
            }
        }

        #region Header

        /// <summary>
        /// VERSION
        /// define the first line of pcd after FirstLine, eg:
        /// VERSION .7
        /// </summary>
        public string Version
        {
            get { return (string) Headers[SegVersion]; }
            set { Headers[SegVersion] = value; }
        }

        /// <summary>
        /// FIELD
        /// define the fields of points, 
        /// x y z -> cordinate values, just have vaules of x,y,z
        /// rgb -> COLOR value, only parse uint32.
        /// normal normalx normaly normalz
        /// viewpoint vpx vpy vpz vpqw vpqx vpqy vpqz, dont known how to parse vpqw,vpqx,vpqy,vpqz
        /// rgb normal normalx normaly normalz vp_x vp_y vp_z vp_qw vp_qx vp_qy vp_qz reflectance temperture intensity
        /// </summary>
        public IList<string> Fields
        {
            get { return (IList<string>) Headers[SegFields]; }
            set { Headers[SegFields] = value; }
        }

        /// <summary>
        /// SIZE
        /// define the byte size of each field. float -> 4 byte, double -> 8 byte.
        /// all these type is Float32 -> 4 byte.
        /// x y z -> 4, 4, 4
        /// rgb -> 4
        /// normal normalx normaly normalz 4, 4, 4, 4
        /// viewpoint vpx vpy vpz vpqw vpqx vpqy vpqz, 4, 4, 4, ...
        /// rgb normal normalx normaly normalz vp_x vp_y vp_z vp_qw vp_qx vp_qy vp_qz reflectance temperture intensity 
        /// 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4
        /// </summary>
        public IList<int> Size
        {
            get { return (IList<int>) Headers[SegSize]; }
            set { Headers[SegSize] = value; }
        }

        /// <summary>
        /// TYPE
        /// 
        /// I = signed int 常见的有符号型 int
        ///（ asked specifically by somebody in point cloud library forums, 
        /// see http://pointclouds.org/.）
        /// 
        /// U = unsigned int 无符号型 int
        /// F = float 单精度 IEEE-754 浮点数 (4 字节)
        /// 但不支持 double
        /// </summary>
        public IList<PcdTypeEnum> Type
        {
            get { return (IList<PcdTypeEnum>) Headers[SegType]; }
            set { Headers[SegType] = value; }
        }

        /// <summary>
        /// COUNT
        /// the number of appears for each FIELD
        /// a 3D point's x,y,z can have different count.
        /// x -> 1, y -> 1, z -> 1
        /// normal normalx normaly normalz -> 1 1 5 1
        /// viewpoint vpx vpy vpz vpqw vpqx vpqy vpqz -> 5 5 5 5 5 5 5 5
        /// rgb normal normalx normaly normalz vp_x vp_y vp_z vp_qw vp_qx vp_qy vp_qz reflectance temperture intensity 
        /// -> 1, 1, 1, 1, 5 5 5 5 5 5 5 5
        /// </summary>
        public IList<int> Count
        {
            get { return (IList<int>) Headers[SegCount]; }
            set { Headers[SegCount] = value; }
        }

        /// <summary>
        /// WIDTH
        /// 
        /// The first field is the WIDTH field and it represents the number of points ins this cloud for unstructured point data.
        /// Set WIDTH to the number of points and HEIGHT to 1 if you have an unstructured point cloud, e.g. the data comes from a 2D scan
        /// </summary>
        public int Width
        {
            get { return (int) Headers[SegWidth]; }
            set { Headers[SegWidth] = value; }
        }

        /// <summary>
        /// HEIGHT
        /// 
        /// The second field is the HEIGHT field and represents the height of the point cloud. 
        /// You need to never set the height to anything other than 1, unless you really have an organized dataset of points.
        /// 
        /// the initial version of pcd files assume that the point clouds are unorganized, similar to the way data comes from the scanners.
        /// </summary>
        public int Height
        {
            get { return (int) Headers[SegHeight]; }
            set { Headers[SegHeight] = value; }
        }

        /// <summary>
        /// VIEWPOINT
        /// 
        /// The third one is the VIEWPOINT field which specifies an acquisition viewpoint for the points in the cloud, 
        /// which is a translation (tx ty tz) plus quaternion rotation (qw qx qy qz).
        /// </summary>
        public IList<float> ViewPoint
        {
            get { return (IList<float>) Headers[SegViewPoint]; }
            set { Headers[SegViewPoint] = value; }
        }

        /// <summary>
        /// POINTS
        /// </summary>
        public int PointCount
        {
            get { return (int) Headers[SegPoints]; }
            set { Headers[SegPoints] = value; }
        }

        /// <summary>
        /// DATA
        /// </summary>
        public PcdDataEnum Data
        {
            get { return (PcdDataEnum) Headers[SegData]; }
            set { Headers[SegData] = value; }
        }

        protected Dictionary<string, object> Headers { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        protected Dictionary<string, string> RawHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        #endregion


        public List<PcdPoint3D> Points { get; } = new List<PcdPoint3D>();

        public PcdData()
        {
            Version = "0.7";
            Fields = new List<string> {"x", "y", "z"};
            Size = new List<int> {4, 4, 4};
            Type = new List<PcdTypeEnum> {PcdTypeEnum.F, PcdTypeEnum.F, PcdTypeEnum.F};
            Count = new List<int> { 1, 1, 1 };
            Width = 0;
            Height = 0;
            PointCount = 0;
            ViewPoint = new List<float> {0, 0, 0, 1, 0, 0, 0};
            Data = PcdDataEnum.Ascii;
        }

        /// <summary>
        /// Load from pcd file
        /// 
        /// re-Version 4.2.0.5002
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadFromFile(string filePath)
        {
            Points.Clear();
            RawHeaders.Clear();
            using (var fs = File.OpenRead(filePath))
            {
                fs.Position = 0;
                ParseHeader(fs);

                if (Data == PcdDataEnum.Binary || Data == PcdDataEnum.BinaryCompressed)
                {
                    var buf = new byte[fs.Length];
                    var len = fs.Read(buf, 0, buf.Length);

                    if (Data == PcdDataEnum.Binary)
                    {
                        ParseBinary(buf, len);
                    }
                    else if (Data == PcdDataEnum.BinaryCompressed)
                    {
                        ParseBinaryCompressed(buf, len);
                    }
                }
                else
                {
                    using (var sr = new StreamReader(fs))
                    {
                        ParseAsccii(sr);
                        ParseExtraData(sr);
                    }
                }
            }
        }

        /// <summary>
        /// Save to pcd file
        /// 
        /// re-Version 4.2.0.5004
        /// </summary>
        /// <param name="filePath"></param>
        public void Save(string filePath)
        {
            using (var fs = File.Create(filePath))
            using (var sw = new StreamWriter(fs, new UTF8Encoding(false)))
            {
                foreach (var line in GetFormatHeaders())
                {
                    sw.WriteLine(line);
                }

                foreach (var p in Points)
                {
                    var line = FormatPoint(p, Size.Count);
                    sw.WriteLine(line);
                }

                SaveExtraData(sw);
            }
        }

        protected virtual void SaveExtraData(StreamWriter sw)
        {
            
        }

        private string FormatPoint(PcdPoint3D point, int size)
        {
            if (size == 4)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", point.X, point.Y, point.Z, point.Color);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", point.X, point.Y, point.Z);
        }


        /// <summary>
        /// Format the header lines for saving
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> GetFormatHeaders()
        {
            List<string> hs = new List<string>
            {
                FirsLine,
                "VERSION " + Version,
                "FIELDS " + PLC.DataHelper.FormatToString(this.Fields, " "),
                "SIZE " + PLC.DataHelper.FormatToString(this.Size, " "),
                "TYPE " + PLC.DataHelper.FormatToString(this.Type.Select(ConvertPcdTypeToString).ToArray(), " "),
                "COUNT " + PLC.DataHelper.FormatToString(this.Count, " "),
                $"{SegWidth} {this.Width}",
                $"{SegHeight} {this.Height}",
                "VIEWPOINT " + PLC.DataHelper.FormatToString(this.ViewPoint, " "),
                $"{SegPoints} {this.PointCount}",
                "DATA " + ConvertPcdDataEnumToString(PcdDataEnum.Ascii)
            };

            return hs;
        }

        /// <summary>
        /// Parse eatra data from pcd file, for deved class to override, such as zMapData
        /// </summary>
        /// <param name="sr"></param>
        protected virtual void ParseExtraData(StreamReader sr)
        {
            //do nothing
        }

        private void ParseBinaryCompressed(byte[] buf, int bufLen)
        {
            // binary_compressed
            // first 4 bytes: compressed data byte size
            // second 4 bytes: decompressed data byte size
            var intBuf = new int[2];
            int pos = 0;
            if (bufLen < intBuf.Length * 4)
            {
                throw new InvalidDataException("binary_compressed data is truncated");
            }

            for (var i = 0; i < intBuf.Length; i++)
            {
                intBuf[i] = BitConverter.ToInt32(buf, i * 4);
                pos = i * 4;
            }

            pos += 4;
            var compressSize = intBuf[0];
            var decompressSize = intBuf[1];
            // each compressed byte expands to at most 88 bytes (3-byte back reference of 264 bytes)
            if (compressSize < 0 || compressSize > bufLen - pos || decompressSize < 0 || decompressSize > (long) compressSize * 88)
            {
                throw new InvalidDataException("binary_compressed data sizes are invalid");
            }

            var compressBuf = new byte[compressSize];
            Array.Copy(buf, pos, compressBuf, 0, compressSize);
            var decompressBuf = Decompress(compressBuf, decompressSize);
            if (decompressBuf == null)
            {
                throw new InvalidDataException("binary_compressed data could not be decompressed");
            }

            var step = 0;
            var pointCount = PointCount;
            for (var i = 0; i + 4 <= decompressBuf.Length; i += 4)
            {
                //Point Step
                if (step == 0)
                {
                    var point = new PcdPoint3D();
                    point.X = BitConverter.ToSingle(decompressBuf, i);
                    Points.Add(point);

                    if (Points.Count == pointCount)
                    {
                        step++;
                    }
                }
                else if (step == 1)
                {
                    Points[i / 4 - pointCount].Y = BitConverter.ToSingle(decompressBuf, i);
                    if (i / 4 == pointCount * 2 - 1)
                    {
                        step++;
                    }
                }
                else if (step == 2)
                {
                    Points[i / 4 - pointCount * 2].Z = BitConverter.ToSingle(decompressBuf, i);
                    if (i / 4 == pointCount * 3 - 1)
                    {
                        step++;
                    }
                }
                else
                {
                    if (Size.Count == 4)
                    {
                        Points[i / 4 - pointCount * 3].Color = BitConverter.ToUInt32(decompressBuf, i);
                        if (i / 4 == pointCount * 4 - 1)
                        {
                            break;
                        }
                    }
                }
            }
        }

        private void ParseBinary(byte[] buf, int bufLen)
        {
            for (var i = 0; i < bufLen; i += 4 * Size.Count)
            {
                var p = new PcdPoint3D();
                p.X = BitConverter.ToSingle(buf, i);
                p.Y = BitConverter.ToSingle(buf, i + 4);
                p.Z = BitConverter.ToSingle(buf, i + 8);
                if (Size.Count == 4)
                {
                    p.Color = BitConverter.ToUInt32(buf, i + 12);
                }

                Points.Add(p);

                if (Points.Count == PointCount)
                {
                    break;
                }
            }
        }

        private void ParseAsccii(StreamReader sr)
        {
            var count = PointCount;
            for (var i = 0; i < count; i++)
            {
                if (!sr.EndOfStream)
                {
                    var line = sr.ReadLine();

                    var splits = line.Split(new[] { '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var point = new PcdPoint3D()
                    {
                        X = Convert.ToSingle(splits[0], CultureInfo.InvariantCulture),
                        Y = Convert.ToSingle(splits[1], CultureInfo.InvariantCulture),
                        Z = Convert.ToSingle(splits[2], CultureInfo.InvariantCulture)
                    };

                    if (Size.Count == 4 && splits.Length == 4)
                    {
                        point.Color = Convert.ToUInt32(splits[3]);
                    }

                    Points.Add(point);
                }
            }
        }

        private void ParseHeader(Stream stream)
        {
            var hs = new List<string>();

            while (stream.Position < stream.Length)
            {
                var line = ReadLine(stream, 1024);
                if (!string.IsNullOrEmpty(line))
                {
                    hs.Add(line);
                    if (line.StartsWith(SegData, StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                }
            }

            ParseHeader(hs);
        }

        protected virtual void ParsePoints(Stream stream)
        {
            
        }

        protected void ParseHeader(List<string> headers)
        {
            if (headers.Count > 0 && headers[0].StartsWith("#"))
            {
                _firstLine = headers[0];
            }

            foreach (var line in headers)
            {
                if (string.IsNullOrEmpty(line) || line.StartsWith("#"))
                {
                    continue;
                }

                var m = HeaderRegex.Match(line);
                if (m.Success)
                {
                    var key = m.Groups[1].Value.ToUpper();
                    var valStr = m.Groups[2].Value;
                    var newVal = valStr.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    object valObj = null;

                    switch (key)
                    {
                        case SegVersion:
                            valObj = valStr;
                            break;

                        #region is string[]

                        case SegFields:
                            valObj = newVal;
                            break;

                        #endregion

                        #region is int[]

                        case SegSize:
                        case SegCount:
                            newVal.TryParse(s => Convert.ToInt32(s), out int[] v);
                            valObj = v;
                            break;

                        #endregion

                        #region is int

                        case SegHeight:
                        case SegPoints:
                        case SegWidth:
                            valObj = Convert.ToInt32(valStr);
                            break;

                        #endregion

                        #region is float[]

                        case SegViewPoint:
                            newVal.TryParse(s => Convert.ToSingle(s), out float[] f);
                            valObj = f;
                            break;

                        #endregion

                        #region is PcdType[]

                        case SegType:
                            newVal.TryParse(s => ConvertToPcdType(s), out PcdTypeEnum[] p);
                            valObj = p;
                            break;

                        #endregion

                        #region is PcdData

                        case SegData:
                            valObj = ConvertToPcdDataEnum(valStr);
                            break;

                        #endregion

                        default:
                            valObj = ParseExtraHeader(key, valStr);
                            break;
                    }

                    if (valObj != null)
                    {
                        Headers[key] = valObj;
                    }

                    RawHeaders[key] = valStr;
                }
            }
        }

        protected virtual object ParseExtraHeader(string key, string val)
        {
            return null;
        }

        #region Converts


        /// <summary>
        /// convert PcdData Enum to string
        /// </summary>
        /// <param name="pcdData"></param>
        /// <returns></returns>
        public static string ConvertPcdDataEnumToString(PcdDataEnum pcdData)
        {
            switch (pcdData)
            {
                case PcdDataEnum.Ascii:
                    return "ascii";
                case PcdDataEnum.Binary:
                    return "binary";
                case PcdDataEnum.BinaryCompressed:
                    return "binary_compressed";
                default:
                    throw new ArgumentOutOfRangeException(string.Format("pcdData not support ConvertPcdDataEnumToString {0}", pcdData));
            }
        }

        /// <summary>
        /// convert PcdData string to Enum
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static PcdDataEnum ConvertToPcdDataEnum(string type)
        {
            switch (type.ToLower())
            {
                case "ascii":
                    return PcdDataEnum.Ascii;
                case "binary":
                    return PcdDataEnum.Binary;
                case "binary_compressed":
                    return PcdDataEnum.BinaryCompressed;
                default:
                    throw new ArgumentOutOfRangeException("type not support ConvertToPcdDataEnum " + type);
            }
        }

        /// <summary>
        /// convert pcd type to string
        /// </summary>
        /// <param name="type"></param>
        public static string ConvertPcdTypeToString(PcdTypeEnum type)
        {
            switch (type)
            {
                case PcdTypeEnum.I:
                    return "I";
                case PcdTypeEnum.U:
                    return "U";
                case PcdTypeEnum.F:
                    return "F";
                default:
                    throw new ArgumentOutOfRangeException(string.Format("type not support ConvertPcdTypeToString {0}", type));
            }
        }

        /// <summary>
        /// convert string to pcd type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static PcdTypeEnum ConvertToPcdType(string type)
        {
            switch (type.ToUpper())
            {
                case "I":
                    return PcdTypeEnum.I;
                case "U":
                    return PcdTypeEnum.U;
                case "F":
                    return PcdTypeEnum.F;
                default:
                    throw new ArgumentOutOfRangeException("type not support ConvertToPcdType " + type);
            }
        }

        #endregion

        private static string ReadLine(Stream stream, int maxLength)
        {
            var line = new StringBuilder();
            int c = stream.ReadByte();

            while (c == '\n' || c == '\r')
            {
                c = stream.ReadByte();
            }

            while (c != -1 && c != '\n' && c != '\r' && line.Length < maxLength)
            {
                line.Append(((char) c));
                c = stream.ReadByte();
            }

            if (c == '\r')
            {
                c = stream.ReadByte();

                if (c != '\n')
                {
                    if (c != -1)
                    {
                        stream.Position = stream.Position - 1;
                    }
                }
            }

            return line.ToString();
        }

        public static byte[] Decompress(byte[] input, int outputLength)
        {
            uint ip = 0;
            uint op = 0;
            int ipLimit = input.Length;

            if (outputLength < 0 || ipLimit == 0)
            {
                return null;
            }
            
            byte[] output = new byte[outputLength];

            do
            {
                var ctrl = input[ip++];
                if (ctrl < (1 << 5))
                {
                    ctrl++;

                    if (op + ctrl > outputLength)
                    {
                        return null;
                    }

                    if (ip + ctrl > ipLimit)
                    {
                        return null;
                    }

                    do
                    {
                        output[op++] = input[ip++];
                    } while (--ctrl != 0);
                }
                else
                {
                    var len = ctrl >> 5;

                    var refVal = (int) op - ((ctrl & 0x1f) << 8) - 1;

                    if (len == 7)
                    {
                        if (ip >= ipLimit)
                        {
                            return null;
                        }

                        len += input[ip++];
                    }

                    if (ip >= ipLimit)
                    {
                        return null;
                    }

                    refVal -= input[ip++];

                    if (op + len + 2 > outputLength)
                    {
                        return null;
                    }

                    if (refVal < 0)
                    {
                        return null;
                    }

                    output[op++] = output[refVal++];
                    output[op++] = output[refVal++];

                    do
                    {
                        output[op++] = output[refVal++];
                    } while (--len != 0);
                }
            } while (ip < ipLimit);

            return output;
        }
    }

    public class PcdPoint3D
    {
        public float X;
        public float Y;
        public float Z;
        public UInt32 Color;
    }
}
