namespace DALMELIO.DorderixRobot
{
    /// <summary>
    /// Trigger sources of a Dorderix camera; DorderixRobotCameraHelper maps them to and from the
    /// camera's TriggerSource names.
    /// </summary>
    public enum DorderixCameraTriggerSourceEnum
    {
        Software,
        Line0,
        Line2,
        Counter0,
    }

    /// <summary>
    /// Transport layer of a Dorderix camera, from the layer type of its device info.
    /// </summary>
    public enum DorderixCameraTypeEnum
    {
        Unknown,
        GigE,
        Usb,
        CameraLink,
    }
}
