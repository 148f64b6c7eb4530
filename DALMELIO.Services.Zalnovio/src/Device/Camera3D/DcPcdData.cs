/*
 * Extends the PCD point-cloud type with X, Y and Z resolution header entries and a per-point
 * ushort intensity block. The resolutions live in the inherited Headers dictionary: the
 * constructor seeds them with 1, ParseExtraHeader turns their text into floats, and
 * GetFormatHeaders writes them out. Intensity goes through the SaveExtraData and ParseExtraData
 * overrides as space-separated rows, using ZMapDataBase's static SaveData and LoadData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D;

/// <summary>
///     DC Pcd 数据
/// </summary>
public class DcPcdData : PcdData
{
    private const string SegXResolution = "XRESOLUTION";
    private const string SegYResolution = "YRESOLUTION";
    private const string SegZResolution = "ZRESOLUTION";

    #region 属性定义

    public float XResolution
    {
        // The unboxing cast needs a float stored under this key; the constructor, the setter and
        // ParseExtraHeader all store one.
        get => (float)Headers[SegXResolution];
        set => Headers[SegXResolution] = value;
    }

    public float YResolution
    {
        get => (float)Headers[SegYResolution];
        set => Headers[SegYResolution] = value;
    }

    public float ZResolution
    {
        get => (float)Headers[SegZResolution];
        set => Headers[SegZResolution] = value;
    }

    public ushort[] Intensity { get; set; }

    #endregion

    #region 生命周期方法

    public DcPcdData()
    {
        Headers[SegXResolution] = 1f;
        Headers[SegYResolution] = 1f;
        Headers[SegZResolution] = 1f;
        Intensity = Array.Empty<ushort>();
    }

    #endregion

    #region 重写方法

    /// <summary>
    ///     自定义解析头数据
    /// </summary>
    protected override object ParseExtraHeader(string key, string val)
    {
        // Only the three resolution keys are handled here, with invariant culture so '0.5' parses
        // on any locale; other keys go to the base parser.
        if (key == SegXResolution || key == SegYResolution || key == SegZResolution)
        {
            return Convert.ToSingle(val, CultureInfo.InvariantCulture);
        }

        return base.ParseExtraHeader(key, val);
    }

    /// <summary>
    ///     获取格式头
    /// </summary>
    protected override List<string> GetFormatHeaders()
    {
        var headers = base.GetFormatHeaders();
        // Each insert goes before the current last entry, so base lines [A, B, C] become [A, B, X,
        // Y, Z, C]; the base list must hold at least one entry.
        headers.Insert(headers.Count - 1, $"{SegXResolution} {XResolution.ToString(CultureInfo.InvariantCulture)}");
        headers.Insert(headers.Count - 1, $"{SegYResolution} {YResolution.ToString(CultureInfo.InvariantCulture)}");
        headers.Insert(headers.Count - 1, $"{SegZResolution} {ZResolution.ToString(CultureInfo.InvariantCulture)}");
        return headers;
    }

    /// <summary>
    ///     保存额外数据
    /// </summary>
    /// <param name="sw"></param>
    protected override void SaveExtraData(StreamWriter sw)
    {
        var intensity = Intensity;
        int w = Width, h = Height;
        // Intensity is written only when it covers every point; a 4x3 cloud needs at least 12
        // values, otherwise nothing is written.
        if (intensity != null && intensity.Length > 0 && intensity.Length >= w * h)
        {
            ZMapDataBase.SaveData(sw, intensity, w, h, " ");
        }
    }

    /// <summary>
    ///     获取额外数据
    /// </summary>
    protected override void ParseExtraData(StreamReader sr)
    {
        if (sr.EndOfStream)
        {
            return;
        }

        int w = Width, h = Height;
        // Negative sizes and products above int.MaxValue are rejected before w * h becomes an
        // array length.
        if (w < 0 || h < 0 || (long)w * h > int.MaxValue)
        {
            throw new InvalidDataException($"Invalid PCD size: {w}x{h}");
        }

        var iData = new ushort[w * h];
        ZMapDataBase.LoadData(sr, w, h, ref iData, ' ');
        Intensity = iData;
    }

    #endregion
}
