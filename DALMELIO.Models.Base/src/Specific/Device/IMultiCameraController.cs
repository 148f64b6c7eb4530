/*
 * Reports the maximum and current number of cameras and their joint direction, which is none,
 * horizontal or vertical.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IMultiCameraController
    {
        uint MaxCameraCount { get; }

        JointDirection JointDir { get; }

        enum JointDirection
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
        }

        uint GetCameraCount();
    }

}
