/*
 * Holds fixed option lists and numeric bounds for Keyence 3D cameras: display strings for sampling
 * frequencies and exposures for each sensor series, plus limits for batch point counts and program
 * numbers. The visitor reports the program-number range from these bounds. Exposure and sampling
 * ranges come from the connected device's own lists, as index ranges.
 */
namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;

public static class Keyence3DParams
{
    /// <summary>
    /// LECO J-X系列的3D相机的采样频率
    /// </summary>
    public static readonly string[] SampleCycles_LJ_X = new string[] { "10 Hz", "20 Hz", "50 Hz", "100 Hz", "200 Hz", "500 Hz", "1 KHz", "2 KHz", "4 KHz", "8 KHz", "16 KHz", "1.5kHz", "2.5kHz", "3kHz", "3.5kHz", "4.5kHz", "5kHz", "6kHz", "7kHz", "12kHz" };
    /// <summary>
    /// LECO J-V系列的3D相机的采样频率
    /// </summary>
    public static readonly string[] SampleCycles_LJ_V = new string[] { "10 Hz", "20 Hz", "50 Hz", "100 Hz", "200 Hz", "500 Hz", "1 KHz", "2 KHz", "4 KHz", "4.13 KHz", "8 KHz", "16 KHz", "32 KHz", "64 KHz" };

    /// <summary>
    /// LECO J-V系列的3D相机的采样频率(Balanced)
    /// </summary>
    public static readonly string[] SampleCycles_LJ_V_B = new string[] { "10 Hz", "20 Hz", "50 Hz", "100 Hz", "200 Hz", "500 Hz", "1 KHz", "2 KHz", "4 KHz", "4.13 KHz", "8 KHz" };

    /// <summary>
    /// Lower and upper limits for the batch point count.
    /// </summary>
    public static readonly int BatchPointNum_Min = 50;
    public static readonly int BatchPointNum_Max = 60000;

    /// <summary>
    ///  LECO J-X系列的3D相机的Expouse可选值.
    /// </summary>
    public static readonly string[] Exposures_LJ_X = new string[] { "15 μs", "30 μs", "60 μs", "120 μs", "240 μs", "480 μs", "960 μs", "1700 μs", "4.8 ms", "9.6 ms", "80μs", "160μs", "210μs", "320μs", "380μs", "640μs" };
    /// <summary>
    /// LECO J-V系列的3D相机的Expouse可选值.
    /// </summary>
    public static readonly string[] Exposures_LJ_V = new string[] { "15 μs", "30 μs", "60 μs", "120 μs", "240 μs", "480 μs", "960 μs", "1700 μs", "5 ms", "10 ms" };
    /// <summary>
    /// LECO J-S系列的3D相机的Expouse可选值.
    /// </summary>
    public static readonly string[] Exposures_LJ_S = new string[] { "15 μs", "30 μs", "60 μs", "80 μs", "120 μs", "160 μs", "210 μs", "240 μs", "320 μs", "380 μs", "480 μs", "640 μs", "960 μs", "1700 μs", "4800 μs", "9600μs" };

    /// <summary>
    /// Program number bounds of 0 to 15, which the visitor returns as the Camera3DProgramNo range
    /// and which match the 0-15 noted on the setting's ProgramNo.
    /// </summary>
    public static readonly int ProgramNo_Min = 0;
    public static readonly int ProgramNo_Max = 15;
}
