/*
 * Holds one 3D camera image: height data and intensity as flat ushort arrays with width, height
 * and X/Y/Z resolutions; the constructor starts it empty, 0x0, with every resolution 1.
 */
using System;

using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D;

/// <summary>
///     3d 相机图像数据
/// </summary>
public class Image3DData : IImage3DData
{
    #region 属性定义

    public ushort[] Data { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public float XResolution { get; set; }

    public float YResolution { get; set; }

    public float ZResolution { get; set; }

    public ushort[] Intensity { get; set; }

    #endregion

    public Image3DData()
    {
        Data = Array.Empty<ushort>();
        Intensity = Array.Empty<ushort>();
        Width = 0;
        Height = 0;
        XResolution = 1;
        YResolution = 1;
        ZResolution = 1;
    }
}
