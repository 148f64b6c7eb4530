namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// 相机访问者: opens a camera by serial number, connects to it, grabs images and exposes its
    /// features.
    /// </summary>
    public interface ICameraVisitor : IDeviceVisitor
    {
        /// <summary>
        /// The features the connected camera supports, with their current values.
        /// </summary>
        CameraFeatures CameraFeatures { get; }

        bool IsOpen { get; }

        bool IsConnected { get; }

        bool IsGrabbing { get; }

        /// <summary>
        /// True while a reconnect after a lost connection is running.
        /// </summary>
        bool IsReconnecting { get; }

        /// <summary>
        /// Opens the camera with the given serial number; false when it can't be opened.
        /// </summary>
        bool Open(string sn);

        void Close();

        /// <summary>
        /// Refreshes the list of cameras that can be opened.
        /// </summary>
        void UpdateCameras();

        void Connect();

        void DisConnect();

        void StartGrabbing();

        void StopGrabbing();

        /// <summary>
        /// Grabs one image, waiting at most timeout milliseconds.
        /// </summary>
        IImageData GrabImage(int timeout);

        /// <summary>
        /// Releases the camera for good.
        /// </summary>
        void Destroy();

        /// <summary>
        /// Drops the images held back from hard triggers.
        /// </summary>
        void ClearHardTrigger();
    }
}
