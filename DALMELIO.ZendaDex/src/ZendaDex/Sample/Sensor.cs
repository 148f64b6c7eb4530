using System;

namespace Zendadex.Sample
{
    /// <summary>
    /// One sensor over the SR API: connection, acquisition and the image collected from the Z-map
    /// callbacks. Created by SensorManager.CreateSensor.
    /// </summary>
    class Sensor : IDisposable
    {
        private const int ConnectionTimeoutS = 5;

        public Api.Sensor _sensorObject;

        private readonly SensorState _state = new SensorState();
        private readonly object _imageLock = new object();
        private SensorImageData _currentImage = new SensorImageData(0);
        private SensorImageData _lastImage;

        /// <summary>
        /// Raised from the API's callback thread when the requested number of profiles has arrived.
        /// </summary>
        public event EventHandler AcqusitionCompletedEvent;

        public string ModelName { get; private set; }
        public string SerialNumber { get; private set; }
        public string FirmwareVersion { get; private set; }
        public Api.ImageAcquisitionType ImageAcquisitionType { get; private set; }
        public uint NumberOfProfilesToCapture { get; private set; }

        internal Sensor(Api.Sensor sensorObject)
        {
            _sensorObject = sensorObject;
        }

        public SensorState GetSensorState() => _state;

        public void Connect()
        {
            var ret = Api.ConnectSensor(_sensorObject, ConnectionTimeoutS);
            _state.SensorConnection = ret == Api.SUCCESS ? SensorState.ConnectionState.Connected : SensorState.ConnectionState.Disconnected;
            if (ret != Api.SUCCESS)
                _state.LastConnectionMessage = "ConnectSensor failed, code " + ret;
        }

        public void Disconnect()
        {
            Api.DisconnectSensor(_sensorObject);
            _state.SensorConnection = SensorState.ConnectionState.Disconnected;
        }

        internal void OnConnectionMessage(bool connected, string message)
        {
            _state.SensorConnection = connected ? SensorState.ConnectionState.Connected : SensorState.ConnectionState.Disconnected;
            _state.LastConnectionMessage = message;
        }

        public void GetSensorInformation()
        {
            if (Api.GetSensorModelName(_sensorObject, out var modelName, out _) == Api.SUCCESS)
                ModelName = modelName;
            if (Api.GetSensorSerialNumber(_sensorObject, out var serialNumber) == Api.SUCCESS)
                SerialNumber = serialNumber;
            if (Api.GetSensorFirmwareVersion(_sensorObject, out var version) == Api.SUCCESS)
                FirmwareVersion = version;
        }

        public void GetAcquisitionParameters()
        {
            if (Api.GetImageAcquisitionType(_sensorObject, out var type) == Api.SUCCESS)
                ImageAcquisitionType = type;
            if (Api.GetNumberOfProfilesToCapture(_sensorObject, out var profiles) == Api.SUCCESS)
                NumberOfProfilesToCapture = profiles;
        }

        public void ConfigureImageAquisition(Api.ImageAcquisitionType type, uint numberOfProfiles)
        {
            if (Api.SetImageAcquisitionType(_sensorObject, type) == Api.SUCCESS)
                ImageAcquisitionType = type;
            if (Api.SetNumberOfProfilesToCapture(_sensorObject, numberOfProfiles) == Api.SUCCESS)
                NumberOfProfilesToCapture = numberOfProfiles;
        }

        public void LoadCalibrationDataFromSensor() => Api.LoadCalibrationDataFromSensor(_sensorObject);

        public void SetMetaDataExportEnable(bool enable) => Api.SetMetaDataExportEnabled(_sensorObject, enable);

        public void GetZmapResolution(out float lateralResolution, out float verticalResolution)
        {
            Api.GetZmapResolution(_sensorObject, out lateralResolution, out verticalResolution);
        }

        /// <summary>
        /// Starts collecting a new image of the number of profiles the sensor is set to capture.
        /// </summary>
        public void StartAcquisition()
        {
            GetAcquisitionParameters();
            lock (_imageLock)
                _currentImage = new SensorImageData((int)NumberOfProfilesToCapture);
            Api.StartAcquisition(_sensorObject);
        }

        public void StopAcquisition() => Api.StopAcquisition(_sensorObject);

        internal void OnImagePackage(int width, int height, ushort[] zMap, ushort[] intensity)
        {
            bool completed;
            lock (_imageLock)
            {
                _currentImage.AddPackage(width, height, zMap, intensity);
                completed = _currentImage.ContainsFullImages();
                if (completed)
                {
                    _lastImage = _currentImage;
                    _currentImage = new SensorImageData(_currentImage.RequestedHeight);
                }
            }
            if (completed)
                AcqusitionCompletedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The last complete image, or the partial one still being collected when none completed.
        /// </summary>
        public SensorImageData GetLastImageData()
        {
            lock (_imageLock)
                return _lastImage ?? _currentImage;
        }

        /// <summary>
        /// Drops the image being collected and the last complete one.
        /// </summary>
        public void ClearImageData()
        {
            lock (_imageLock)
            {
                _currentImage = new SensorImageData(_currentImage.RequestedHeight);
                _lastImage = null;
            }
        }

        /// <summary>
        /// Drops all data received so far, e.g. left over from a run before this connection.
        /// </summary>
        public void ClearBuffer() => ClearImageData();

        public void Dispose()
        {
            SensorManager.Remove(this);
            _sensorObject.Dispose();
        }
    }
}
