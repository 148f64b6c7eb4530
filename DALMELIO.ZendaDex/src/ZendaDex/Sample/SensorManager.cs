using System;
using System.Collections.Generic;

namespace Zendadex.Sample
{
    /// <summary>
    /// Starts the SR API once per process, creates sensors and routes the API's global status and
    /// Z-map callbacks to the sensor they belong to (matched by cam_index).
    /// </summary>
    class SensorManager : IDisposable
    {
        private static readonly Dictionary<int, Sensor> _sensors = new Dictionary<int, Sensor>();
        private static bool _apiInitialized;
        private readonly bool _exitApiOnDispose;

        /// <param name="exitApiOnDispose">true shuts the API down on Dispose, which ends every sensor;
        /// false leaves created sensors working after the manager is disposed.</param>
        public SensorManager(bool exitApiOnDispose)
        {
            _exitApiOnDispose = exitApiOnDispose;
            lock (_sensors)
            {
                if (!_apiInitialized)
                {
                    var ret = Api.Initialize(OnStatusMessage);
                    if (ret != Api.SUCCESS && ret != Api.ERR_SR_API_ALREADY_INITALIZED)
                        throw new InvalidOperationException("SR API initialize failed, code " + ret);
                    Api.RegisterZilImageCB(OnZilImage);
                    _apiInitialized = true;
                }
            }
        }

        public Sensor CreateSensor(string name, int index, string ip, ushort port)
        {
            var sensorObject = new Api.Sensor
            {
                cam_index = index,
                name = name,
                IPAdr = ip,
                portnum = port,
                header = string.Empty,
                digio_out = new int[4],
                digio_in = new int[4]
            };
            var sensor = new Sensor(sensorObject);
            lock (_sensors)
                _sensors[index] = sensor;
            return sensor;
        }

        internal static void Remove(Sensor sensor)
        {
            lock (_sensors)
            {
                if (_sensors.TryGetValue(sensor._sensorObject.cam_index, out var known) && known == sensor)
                    _sensors.Remove(sensor._sensorObject.cam_index);
            }
        }

        private static Sensor Find(Api.Sensor sensorObject)
        {
            if (sensorObject == null)
                return null;
            lock (_sensors)
                return _sensors.TryGetValue(sensorObject.cam_index, out var sensor) ? sensor : null;
        }

        private static int OnStatusMessage(Api.Sensor sensorObject, Api.MessageType msgType, Api.SubMessageType subMsgType, int msgData, string msg)
        {
            if (msgType == Api.MessageType.Connection)
                Find(sensorObject)?.OnConnectionMessage(subMsgType == Api.SubMessageType.Connection_SensorConnected, msg);
            return 0;
        }

        private static int OnZilImage(Api.Sensor sensorObject, Api.ImageDataType imageType, int height, int width,
            float verticalRes, float horizontalRes, ushort[] zMap, ushort[] intensityZmap, ushort[] lltZmap,
            float startYPos, int numExtData, ushort[] extdata)
        {
            Find(sensorObject)?.OnImagePackage(width, height, zMap, intensityZmap);
            return 0;
        }

        public void Dispose()
        {
            if (!_exitApiOnDispose)
                return;
            lock (_sensors)
            {
                if (_apiInitialized)
                    Api.Exit();
                _sensors.Clear();
                _apiInitialized = false;
            }
        }
    }
}
