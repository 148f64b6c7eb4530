/*
 * Holds the laser start and stop command texts, plus the DATA storage modes and field TYPE letters
 * of the PCD point-cloud format.
 */
namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    public static class Camera3DDataReceiveCommands
    {
        public const string CommandStartLaser = "Ready";
        public const string CommandStopLaser = "Finish";
    }

    public enum PcdDataEnum
    {
        Ascii = 0,
        Binary = 1,
        BinaryCompressed = 2,
    }

    public enum PcdTypeEnum
    {
        I = 0,
        U = 1,
        F = 2,
    }
}
