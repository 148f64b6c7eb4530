/*
 * Reads and writes height-map files as UTF-16 text: each section is a 'w;h;x;z;y;' header line
 * followed by h rows of comma-separated ushort values, and the intensity and laser line thickness
 * sections are preceded by a marker line. Save and SaveSpeed write the sections chosen by
 * ZMapDataSaveMode flags through SaveData or SaveDataSpeed, which take number text from a shared
 * precomputed table. LoadFromFile reads the whole file into trimmed non-blank lines, walks the
 * sections, parses each header with its own digit parsers and fills rows through the string-array
 * LoadData and ParseLine.
 */
using System.Buffers;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using System;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D;

/// <summary>
///     读取相机3dz文件
/// </summary>
public class ZMapDataBase : IZMapData
{
    #region 变量定义

    /// <summary>预计算的ushort字符串（0–65535）</summary>
    protected static readonly string[] _ushortStrings;

    #endregion

    /// <summary>
    /// Filled once per process, so each value 0 to 65535 indexes straight to its decimal text while
    /// saving instead of being formatted per pixel.
    /// </summary>
    static ZMapDataBase()
    {
        _ushortStrings = new string[65536];
        for (var i = 0; i < 65536; i++)
        {
            _ushortStrings[i] = ((ushort)i).ToString();
        }
    }

    #region 属性定义

    /// <summary>数据流</summary>
    public ushort[] Data { get; set; }

    /// <summary>图片宽</summary>
    public int DataWidth { get; set; }

    /// <summary>图片高</summary>
    public int DataHeight { get; set; }

    /// <summary>x方向比例（像素/物理大小）</summary>
    public float XResolution { get; set; }

    /// <summary>z方向比例（像素/物理大小）</summary>
    public float ZResolution { get; set; }

    /// <summary>强度值数据流</summary>
    public ushort[] Intensity { get; set; }

    /// <summary>线路厚度</summary>
    public ushort[] LaserLineThickness { get; set; }

    /// <summary>编码器1</summary>
    public uint[] Encoder1 { get; set; }

    /// <summary>编码器2</summary>
    public uint[] Encoder2 { get; set; }

    /// <summary>编码器3</summary>
    public uint[] Encoder3 { get; set; }

    /// <summary>y方向比例（像素/物理大小）</summary>
    public float YResolution { get; set; }

    #endregion

    #region 生命周期方法

    public ZMapDataBase()
    {
        Data = Array.Empty<ushort>();
        DataWidth = 0;
        DataHeight = 0;
        XResolution = 1f;
        ZResolution = 1f;
        YResolution = 1f;
        Intensity = Array.Empty<ushort>();
        LaserLineThickness = Array.Empty<ushort>();

        Encoder1 = Array.Empty<uint>();
        Encoder2 = Array.Empty<uint>();
        Encoder3 = Array.Empty<uint>();
    }

    #endregion

    #region 业务方法

    /// <summary>
    ///     保存数据
    /// </summary>
    /// <param name="sw"></param>
    /// <param name="data"></param>
    /// <param name="w"></param>
    /// <param name="h"></param>
    public static void SaveData(StreamWriter sw, ushort[] data, int w, int h, string separator = ",")
    {
        // Capacity w * 6 fits the longest row: up to five digits plus one separator per value.
        // Rows gather in batchBuilder and are written batchSize at a time; h = 1000 gives 50, h =
        // 5000 gives 100, so a tall image takes about 50 writes.
        var rowBuilder = new StringBuilder(w * 6);
        var batchSize = Math.Max(50, h / 50);
        var batchBuilder = new StringBuilder();
        for (var y = 0; y < h; y++)
        {
            rowBuilder.Clear();
            // data must hold at least w * h values, indexed row-major as y * w + x; the last value
            // of a row gets no separator, and w = 0 yields an empty line per row.
            for (var x = 0; x < w - 1; x++)
            {
                rowBuilder
                    .Append(_ushortStrings[data[y * w + x]])
                    .Append(separator);
            }

            if (w > 0)
            {
                rowBuilder.Append(_ushortStrings[data[y * w + w - 1]]);
            }

            batchBuilder.AppendLine(rowBuilder.ToString());

            // The y == h - 1 test flushes the final partial batch; with h = 0 nothing is written.
            if ((y + 1) % batchSize == 0 || y == h - 1)
            {
                sw.Write(batchBuilder.ToString());
                batchBuilder.Clear();
            }
        }
    }

    /// <summary>
    ///     保存文件
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="mode"></param>
    public virtual void Save(string filePath, ZMapDataSaveMode mode)
    {
        using var profiler = new TimeRecord("ZMapFileSave");
        var w = DataWidth;
        var h = DataHeight;
        var x = XResolution;
        var z = ZResolution;
        var y = YResolution;
        // Overwrites any existing file and writes UTF-16, the encoding LoadFromFile reads with.
        using var sw = new StreamWriter(filePath, false, Encoding.Unicode, 32768);
        // The Z section has no marker line; LoadFromFile takes any header not preceded by a marker
        // as Z. A section is skipped when its flag is clear or its array is null or empty. Header
        // order is width, height, X, Z, then Y, in invariant culture.
        if ((mode & ZMapDataSaveMode.Z) == ZMapDataSaveMode.Z && Data != null && Data.Length > 0)
        {
            sw.WriteLine(FormattableString.Invariant($"{w};{h};{x};{z};{y};"));

            SaveData(sw, Data, w, h);
        }

        // Every section repeats the same size and resolutions, since the object holds only one set
        // of them.
        if ((mode & ZMapDataSaveMode.Intensity) == ZMapDataSaveMode.Intensity && Intensity != null &&
            Intensity.Length > 0)
        {
            sw.WriteLine("ZmapIntensity");
            sw.WriteLine(FormattableString.Invariant($"{w};{h};{x};{z};{y};"));

            SaveData(sw, Intensity, w, h);
        }

        if ((mode & ZMapDataSaveMode.LaserLineThickness) == ZMapDataSaveMode.LaserLineThickness &&
            LaserLineThickness != null && LaserLineThickness.Length > 0)
        {
            sw.WriteLine("ZmapLaserLineThickness");
            sw.WriteLine(FormattableString.Invariant($"{w};{h};{x};{z};{y};"));

            SaveData(sw, LaserLineThickness, w, h);
        }
    }

    /// <summary>
    ///     优化文件保存速度
    /// </summary>
    /// <param name="sw"></param>
    /// <param name="data"></param>
    /// <param name="w"></param>
    /// <param name="h"></param>
    public static async Task SaveDataSpeed(StreamWriter sw, ushort[] data, int w, int h, string separator = ",")
    {
        // Same row and batch layout as SaveData, so the output text is identical; only the batch
        // writes are awaited.
        var rowBuilder = new StringBuilder(w * 6);
        var batchSize = Math.Max(50, h / 50);
        var batchBuilder = new StringBuilder();
        for (var y = 0; y < h; y++)
        {
            rowBuilder.Clear();
            for (var x = 0; x < w - 1; x++)
            {
                rowBuilder
                    .Append(_ushortStrings[data[y * w + x]])
                    .Append(separator);
            }

            if (w > 0)
            {
                rowBuilder.Append(_ushortStrings[data[y * w + w - 1]]);
            }

            batchBuilder.AppendLine(rowBuilder.ToString());

            if ((y + 1) % batchSize == 0 || y == h - 1)
            {
                await sw.WriteAsync(batchBuilder.ToString());
                batchBuilder.Clear();
            }
        }
    }

    /// <summary>
    ///     优化文件保存速度
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="mode"></param>
    public virtual async Task SaveSpeed(string filePath, ZMapDataSaveMode mode)
    {
        var w = DataWidth;
        var h = DataHeight;
        var x = XResolution;
        var z = ZResolution;
        var y = YResolution;
        // Opened with asynchronous I/O enabled; the StreamWriter wrapping it disposes it at the
        // end of the using scope.
        var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 32768, true);
        using var sw = new StreamWriter(stream, Encoding.Unicode);

        if ((mode & ZMapDataSaveMode.Z) == ZMapDataSaveMode.Z && Data != null && Data.Length > 0)
        {
            await sw.WriteLineAsync(FormattableString.Invariant($"{w};{h};{x};{z};{y};"));
            await SaveDataSpeed(sw, Data, w, h);
        }

        if ((mode & ZMapDataSaveMode.Intensity) == ZMapDataSaveMode.Intensity && Intensity != null &&
            Intensity.Length > 0)
        {
            await sw.WriteLineAsync("ZmapIntensity");
            await sw.WriteLineAsync(FormattableString.Invariant($"{w};{h};{x};{z};{y};"));
            await SaveDataSpeed(sw, Intensity, w, h);
        }

        if ((mode & ZMapDataSaveMode.LaserLineThickness) == ZMapDataSaveMode.LaserLineThickness &&
            LaserLineThickness != null && LaserLineThickness.Length > 0)
        {
            await sw.WriteLineAsync("ZmapLaserLineThickness");
            await sw.WriteLineAsync(FormattableString.Invariant($"{w};{h};{x};{z};{y};"));
            await SaveDataSpeed(sw, LaserLineThickness, w, h);
        }

        // Writes the remaining buffer asynchronously so the disposal at scope end has nothing left
        // to flush.
        await sw.FlushAsync();
    }

    /// <summary>
    ///     读取二位缓冲
    /// </summary>
    /// <param name="sr"></param>
    /// <param name="w"></param>
    /// <param name="h"></param>
    /// <returns></returns>
    public static void LoadData(StreamReader sr, int w, int h, ref ushort[] data, char separator = ',')
    {
        // Reads at most h lines into row-major data, row i starting at i * w. Reading stops at end
        // of stream or once the row offset reaches the array end, leaving unread entries zero;
        // with an empty array nothing is read.
        for (var i = 0; i < h; i++)
        {
            var line = sr.ReadLine();
            if (line == null)
            {
                break;
            }

            var offset = (long)i * w;
            if (offset >= data.Length)
            {
                break;
            }

            // ushort.Parse throws on an empty token, a non-numeric token or a value above 65535.
            // The copy is clamped to the array end, so a long final row cannot overrun data.
            var vs = line.Split(separator).Select(ushort.Parse).ToArray();
            Array.Copy(vs, 0, data, (int)offset, (int)Math.Min(vs.Length, data.Length - offset));
            if (sr.EndOfStream)
            {
                break;
            }
        }
    }

    /// <summary>
    ///     高效解析CSV行中的ushort值
    /// </summary>
    private static void ParseLine(string line, char separator, ushort[] data, int startIndex)
    {
        // Parses digits by hand without checking them: each character adds (c - '0') to value *
        // 10, wrapping in ushort, so '123' gives 123. Consecutive separators produce no value,
        // shifting later values one slot left, and values past the array end are dropped.
        var lineLength = line.Length;
        var pos = 0;
        var tokenStart = 0;

        while (pos < lineLength)
        {
            if (line[pos] == separator)
            {
                if (pos > tokenStart)
                {
                    var value = (ushort)0;
                    for (var i = tokenStart; i < pos; i++)
                    {
                        value = (ushort)(value * 10 + (line[i] - '0'));
                    }

                    if (startIndex < data.Length)
                    {
                        data[startIndex] = value;
                    }

                    startIndex++;
                }

                tokenStart = pos + 1;
            }

            pos++;
        }

        // Handles the last token, which has no trailing separator.
        if (pos > tokenStart)
        {
            var value = (ushort)0;
            for (var i = tokenStart; i < pos; i++)
            {
                value = (ushort)(value * 10 + (line[i] - '0'));
            }

            if (startIndex < data.Length)
            {
                data[startIndex] = value;
            }
        }
    }

    /// <summary>
    ///     从行数组中高效加载二维数据
    /// </summary>
    public static void LoadData(string[] lines, int startLineIndex, int w, int h, ref ushort[] data)
    {
        // Row y starts at y * w however many tokens the line holds, and a blank line still uses up
        // a row, leaving it zero. Values are always split on commas.
        var lineIndex = startLineIndex;

        for (var y = 0; y < h; y++)
        {
            if (lineIndex >= lines.Length)
            {
                break;
            }

            var line = lines[lineIndex].Trim();
            if (string.IsNullOrEmpty(line))
            {
                lineIndex++;
                continue;
            }

            var dataOffset = (long)y * w;
            if (dataOffset >= data.Length)
            {
                break;
            }

            ParseLine(line, ',', data, (int)dataOffset);
            lineIndex++;
        }
    }

    /// <summary>
    ///     从文件中读取数据
    /// </summary>
    /// <param name="filePath"></param>
    /// <exception cref="Exception"></exception>
    public virtual void LoadFromFile(string filePath)
    {
        using var profiler = new TimeRecord("ZMapFileLoad");
        string[] cache;

        using (var sr = new StreamReader(filePath, Encoding.Unicode))
        {
            // Splitting on both '\r' and '\n' with empty entries removed handles either line
            // ending; whitespace-only lines are dropped too, so section positions count only
            // non-blank lines.
            cache = sr.ReadToEnd()
                .Split(["\r", "\n"], StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Trim())
                .Where(line => !string.IsNullOrEmpty(line))
                .ToArray();
        }

        ZMapDataSaveMode? mode = null;
        for (var i = 0; i < cache.Length;)
        {
            var meta = cache[i];
            i++;
            // A marker means the next line is that section's header; a marker at the end of the
            // file ends loading with earlier sections kept.
            if (meta == "ZmapIntensity")
            {
                if (i >= cache.Length)
                {
                    return;
                }

                meta = cache[i];
                i++;
                mode = ZMapDataSaveMode.Intensity;
            }
            else if (meta == "ZmapLaserLineThickness")
            {
                if (i >= cache.Length)
                {
                    return;
                }

                meta = cache[i];
                i++;
                mode = ZMapDataSaveMode.LaserLineThickness;
            }
            else
            {
                // Any other line is taken as a Z section header.
                mode = ZMapDataSaveMode.Z;
            }

            if (mode == null)
            {
                continue;
            }

            // Defaults hold when the header has fewer fields: 0 for size, X and Z, and 1 for Y.
            var w = 0;
            var h = 0;
            float x = 0;
            float z = 0;
            float y = 1;

            var start = 0;
            var count = 0;
            // Only fields ended by ';' are read, in the order width, height, X, Z, Y, matching
            // Save; '640;480;0.1;0.01;0.2;' gives w = 640, h = 480, x = 0.1, z = 0.01, y = 0.2.
            // Scanning stops after the fifth field.
            for (var index = 0; index < meta.Length; index++)
            {
                if (meta[index] == ';')
                {
                    if (count == 0)
                    {
                        w = ParseInt(meta, start, index);
                    }
                    else if (count == 1)
                    {
                        h = ParseInt(meta, start, index);
                    }
                    else if (count == 2)
                    {
                        x = ParseFloat(meta, start, index);
                    }
                    else if (count == 3)
                    {
                        z = ParseFloat(meta, start, index);
                    }
                    else if (count == 4)
                    {
                        y = ParseFloat(meta, start, index);
                    }

                    start = index + 1;
                    count++;
                    if (count >= 5)
                    {
                        break;
                    }
                }
            }

            // Checked before allocation so w * h cannot overflow into a wrong array length.
            if (w < 0 || h < 0 || (long)w * h > int.MaxValue)
            {
                throw new InvalidDataException($"Invalid ZMap size: {w}x{h}");
            }

            var data = new ushort[w * h];

            LoadData(cache, i, w, h, ref data);

            // Skips exactly h lines for the section whatever LoadData consumed, so the next marker
            // or header must follow its h rows.
            i += h;

            if (mode == ZMapDataSaveMode.Z)
            {
                Data = data;
            }
            else if (mode == ZMapDataSaveMode.Intensity)
            {
                Intensity = data;
            }
            else if (mode == ZMapDataSaveMode.LaserLineThickness)
            {
                LaserLineThickness = data;
            }

            // Size and resolutions are shared, so each section overwrites them and the last one
            // read wins.
            DataWidth = w;
            DataHeight = h;
            XResolution = x;
            ZResolution = z;
            YResolution = y;
        }
    }

    #region 数值解析工具

    /// <summary>
    /// Accumulates decimal digits only, with no sign expected; '480' gives 480.
    /// </summary>
    private static int ParseInt(string s, int start, int end)
    {
        var result = 0;
        for (var i = start; i < end; i++)
        {
            result = result * 10 + (s[i] - '0');
        }

        return result;
    }

    private static float ParseFloat(string s, int start, int end)
    {
        // 检查是否存在指数部分
        var expIndex = -1;
        // The first 'e' or 'E' splits mantissa from exponent: '1.5e-3' becomes 1.5 * 10^-3 =
        // 0.0015.
        for (var j = start; j < end; j++)
        {
            if (s[j] == 'e' || s[j] == 'E')
            {
                expIndex = j;
                break;
            }
        }

        if (expIndex == -1)
        {
            // 普通浮点数
            return ParseMantissa(s, start, end);
        }

        // 科学计数法解析
        var baseValue = ParseMantissa(s, start, expIndex);
        var exponent = ParseExponent(s, expIndex + 1, end);
        return baseValue * (float)Math.Pow(10, exponent);
    }

    private static float ParseMantissa(string s, int start, int end)
    {
        // Digits before the dot build the integer part; after it each digit is scaled by 0.1, 0.01
        // and so on, so '12.5' gives 12 + 5 * 0.1. A '-' anywhere negates the result.
        float result = 0;
        float multiplier = 0.1f;
        var hasDot = false;
        var negative = false;

        for (var i = start; i < end; i++)
        {
            if (s[i] == '-')
            {
                negative = true;
            }
            else if (s[i] == '.')
            {
                hasDot = true;
            }
            else
            {
                var digit = s[i] - '0';
                if (digit is < 0 or > 9)
                {
                    // The warning is only logged; the character's offset from '0' is still added
                    // to the result.
                    RunningLog.WriteWarning(VPModule.MACHINE_3D_CAMERA_ONBOARD, "ZmapLoad",
                        $"无效的数字字符: {s[i]}");
                }

                if (!hasDot)
                {
                    result = result * 10 + digit;
                }
                else
                {
                    result += digit * multiplier;
                    multiplier *= 0.1f;
                }
            }
        }

        return negative ? -result : result;
    }

    private static int ParseExponent(string s, int start, int end)
    {
        if (start >= end)
        {
            RunningLog.WriteWarning(VPModule.MACHINE_3D_CAMERA_ONBOARD, "ZmapLoad", "科学计数法缺少指数部分");
        }

        // A leading '+' or '-' sets the sign, then digits accumulate, so '-3' gives -3; invalid
        // characters are logged and still added, as in ParseMantissa.
        var result = 0;
        var sign = 1;
        var i = start;

        // 处理符号
        if (s[i] == '+')
        {
            i++;
        }
        else if (s[i] == '-')
        {
            sign = -1;
            i++;
        }

        if (i >= end)
        {
            RunningLog.WriteWarning(VPModule.MACHINE_3D_CAMERA_ONBOARD, "ZmapLoad", "指数部分格式错误");
        }

        // 解析指数数字
        while (i < end)
        {
            var digit = s[i] - '0';
            if (digit is < 0 or > 9)
            {
                RunningLog.WriteWarning(VPModule.MACHINE_3D_CAMERA_ONBOARD, "ZmapLoad", "无效的指数字符");
            }

            result = result * 10 + digit;
            i++;
        }

        return result * sign;
    }

    #endregion

    #endregion
}
