/*
 * Success flag and error message returned by device reads, writes and snaps.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// output设备的结果。
    /// </summary>
    public interface IDeviceRunResult
    {
        bool IsSuccess { get; }

        string ErrorMsg { get; }
    }
}
