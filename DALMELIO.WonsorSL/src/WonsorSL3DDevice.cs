/*
 * Drives a single structured-light 3D camera through the native wrapper, addressing it by the
 * index stored in its device info. Connect enumerates the cameras, checks that the product type
 * and serial at that index match the stored identifier, opens the device, loads a config file and
 * turns on grid output. ReadZMap then triggers a capture and copies the native height and texture
 * buffers into managed arrays. The parameter properties read the current values from the device,
 * change one of them and write the set back. A static list of connected identifiers is shared
 * across every instance, and so are the denoise and height-range fields and ZeroPlane. The last
 * disconnect uses that list to decide when to shut the library down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.WonsorSL
{
    internal class WonsorSL3DDevice : IVPCamera3DDevice
    {
        private readonly WonsorSL3DDeviceInfo _info;
        /// <summary>
        /// Holds the _info.IP strings of the devices currently open, across all instances. Connect
        /// adds an entry only after a full success, and DisConnect removes it.
        /// </summary>
        private static readonly List<string> _connectedCameraList = new List<string>();

        /// <summary>
        /// Static, so every instance's denoise accessors overwrite the same values with whatever
        /// its own device reports.
        /// </summary>
        private static int noiseRadius = 0;
        private static float deno1 = 0, deno2 = 0, deno3 = 0;
        /// <summary>
        /// Static: each constructor overwrites it with the reading from its own handle.
        /// </summary>
        public static float ZeroPlane = 0;
        /// <summary>
        /// Bounds for the height-range clamping in MaxHeight and MinHeight. Connect copies them
        /// from _info.Info, and they stay 0 until then.
        /// </summary>
        public float MaxHeight_MaxValue = 0;
        public float MinHeight_MinValue = 0;
        public int Exposure_MaxValue = 0;
        public int minGrayThre = 0; 
        public int maxGrayThre = 0;
        /// <summary>
        /// Static scratch fields for the height range, shared by every instance and refreshed from
        /// the device on each access.
        /// </summary>
        private static float minheight = 0, maxheight = 0;
        public bool roiflag = false;

        // 分辨率
        private float _xresolution;
        private float _yresolution;
        private float _zresolution;
        private WS3DGridData _griddata;
        private WS3DMetaData _metadata;
        private WSCamPara para;
        private ushort[] heightdata { get; set; }
        private ushort[] greydata { get; set; }
        public int Width;
        public int Heigth;
        /// <summary>
        /// The size of 5 only matters until Connect: the wrapper replaces the array with one sized
        /// to the device count, or with null.
        /// </summary>
        private WSCAMInformation[] infos = new WSCAMInformation[5];
        /// <summary>
        /// The handle is the device index itself, passed both as the handle and as the index to
        /// SL_SET_OpenByIndex.
        /// </summary>
        private int _deviceHandler = -1;//设备handler

        public WonsorSL3DDevice(WonsorSL3DDeviceInfo info)
        {
            _info = info;
            _deviceHandler = _info.Index;

            // This is queried before Connect has opened the device.
            ZeroPlane = WSWrapper.SL_GET_ZeroPlaneHeight(_deviceHandler);
            // If the reported zero-plane height is exactly 0, the helper's camera enumeration runs
            // and its result is discarded.
            if (ZeroPlane == 0)
            {
                GetCamera3DInfos();
                return;
            }
        }

        public void Connect()
        {
            // The shared list also blocks a second instance that has the same identifier from
            // opening the device again.
            if (IsConnected || _connectedCameraList.Contains(_info.IP))
            {
                RunningLog.WriteInfo(VPModule.COMMON, "WonsorSL3D", $"Camera {_info.IP} is already connected.");
                return;
            }

            int InitDevNum = 0;
            bool upload = false;//是否上传GridData
            // With false, the wrapper's documented behaviour is to load the grid info from the
            // config file rather than fetch it again.
            uint status = WSWrapper.SL_INIT_CreateCam(ref infos, ref InitDevNum, upload);
            if (status == WSERROR.WSSUCCESS)
            {
                // The index must fall inside the array that was just enumerated. Otherwise the
                // camera is treated as not found.
                if (_deviceHandler < infos.Count())
                {
                    // The expected identifier is built as the product type and serial joined by
                    // one space, for example "TYPE SERIAL". It must equal _info.IP exactly.
                    var serial = infos[_deviceHandler].ProductType + " " + infos[_deviceHandler].SerialNum;
                    if (serial == _info.IP)
                    {
                        status = WSWrapper.SL_SET_OpenByIndex(_deviceHandler, _deviceHandler);
                        if (status != WSERROR.WSSUCCESS)
                        {
                            RunningLog.WriteError(VPModule.COMMON, "WonsorSL3D", "0x00700018", $"Camera {_info.IP} SL_SET_OpenByIndex connect  failed {serial}.");
                            return;
                        }
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.COMMON, "WonsorSL3D", "0x00700018", $"Camera {_info.IP} connect failed due to index changed {serial}.");
                        return;
                    }
                }
                else
                {
                    RunningLog.WriteError(VPModule.COMMON, "WonsorSL3D", "0x00700018", $"Camera {_info.IP} connect failed due to camera not found.");
                    return;
                }
            }
            else
            {
                // When enumeration returns a failure status, the device is still opened by index,
                // without the identity check.
                status = WSWrapper.SL_SET_OpenByIndex(_deviceHandler, _deviceHandler);
                if (status != WSERROR.WSSUCCESS)
                {
                    RunningLog.WriteError(VPModule.COMMON, "WonsorSL3D", "0x00700018", $"Camera {_info.IP} SL_SET_OpenByIndex connect  failed.");
                    return;
                }
            }

            // IsConnected is set before the config and grid steps, so ReadConfigFile and the later
            // calls run against an opened handle.
            IsConnected = true;

            ReadConfigFile();

            // These bounds feed the clamping in the height getters, so height reads made before
            // Connect clamp against 0.
            MaxHeight_MaxValue = _info.Info.MaxHeight;
            MinHeight_MinValue = _info.Info.MinHeight;
            Exposure_MaxValue = WSWrapper.SL_GET_MaxExposureTime(_deviceHandler);

            // Grid data has to be enabled for SL_GET_GridData in RunCaptureThreadMethod to supply
            // the depth and texture buffers.
            status = WSWrapper.SL_SET_NeedGridData(_deviceHandler, true);
            if (status != WSERROR.WSSUCCESS)
            {
                RunningLog.WriteInfo(VPModule.COMMON, "WonsorSL3D", $"Camera {_info.IP} SET_NeedGridData failed.");
                // On this failure the identifier is not added to the shared list, so a later
                // Connect tries the whole sequence again.
                IsConnected = false;
                return;
            }

            _connectedCameraList.Add(_info.IP);
            RunningLog.WriteInfo(VPModule.COMMON, "WonsorSL3D", $"Camera {_info.IP} connected.");
        }

        public IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            return WonsorSL3DHelper.GetCameras();
        }

        private void ReadConfigFile()
        {
            // Trace with base directory "<base>\": GetDirectoryName gives "<base>". Combining with
            // "WonsorSL\config.ini" and taking its directory gives "<base>\WonsorSL". Appending
            // "config.ini" gives "<base>\WonsorSL\config.ini".
            string fullPath = Path.Combine(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), "WonsorSL\\config.ini")), "config.ini");
            WSWrapper.SL_GET_LoadCamConfig(_deviceHandler, fullPath);
        }

        public void Destroy()
        {
            DisConnect();
        }



        public void DisConnect()
        {
            if (IsConnected)
            {
                WSWrapper.SL_ERA_Close(_deviceHandler);
                IsConnected = false;
                // Removing this entry before the count check lets the last device to disconnect
                // see an empty list.
                _connectedCameraList.Remove(_info.IP);
                // The native camera context is shared by every device opened through the library,
                // so it is shut down only once no other device remains connected.
                if (_connectedCameraList.Count == 0)
                {
                    WSWrapper.SL_UNINIT_CreateCam();
                }
                RunningLog.WriteInfo(VPModule.COMMON, "WonsorSL3D", $"Camera {_info.IP} disconnected.");
            }
        }


        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            // The ZMapData is built from whatever the fields hold after the capture attempt. On
            // failure they keep the previous capture's arrays and sizes, or null and 0 before any
            // success.
            bool cc = RunCaptureThreadMethod();

            // Data and Intensity have Width × Heigth elements in row order, as copied from the
            // native buffers.
            var zmap = new ZMapData
            {
                Data = heightdata,
                Intensity = greydata,
                DataHeight = Heigth,
                DataWidth = Width,
                XResolution = _xresolution,//x_resolution
                YResolution = _yresolution,//y_resolution
                ZResolution = _zresolution,
            };
            var result = new OperationResult<IZMapData>
            {
                IsSuccess = cc,
                Result = zmap
            };

            return result;
        }

        /// <summary>
        /// 采集图像，并读取高度数据和灰度数据，前提是在设备已打开条件下
        /// </summary>
        /// <returns></returns>
        private unsafe bool RunCaptureThreadMethod()
        {
            try
            {
                // Order matters: capture first, then metadata, then grid data. Any step that fails
                // logs, returns false and leaves the earlier arrays untouched.
                var status = WSWrapper.SL_ERA_StartCapture(_deviceHandler);
                if (status != WSERROR.WSSUCCESS)
                {
                    RunningLog.WriteError(VPModule.COMMON, "WonsorSL", "0x00700017", "RunCaptureThreadMethod StartCapture failed.");
                    return false;
                }

                status = WSWrapper.SL_GET_MetaData(_deviceHandler, ref _metadata);
                if (status != WSERROR.WSSUCCESS)
                {
                    RunningLog.WriteError(VPModule.COMMON, "WonsorSL", "0x00700017", "RunCaptureThreadMethod GET_MetaData failed.");
                    return false;
                }

                status = WSWrapper.SL_GET_GridData(_deviceHandler, ref _griddata);
                if (status != WSERROR.WSSUCCESS)
                {
                    RunningLog.WriteError(VPModule.COMMON, "WonsorSL", "0x00700017", "RunCaptureThreadMethod GET_GridData failed.");
                    return false;
                }

                // The X spacing is negated while Y and Z are taken as given. For example, dx_ =
                // -0.05 gives an XResolution of 0.05.
                _xresolution = -_griddata.dx_;
                _yresolution = _griddata.dy_;
                _zresolution = _griddata.dz_;

                Heigth = _griddata.height_;
                Width = _griddata.width_;

                // The buffer is sized from the grid dimensions, for example 1000 × 800 = 800000
                // samples.
                heightdata = new ushort[Width * Heigth];
                unsafe
                {
                    // This reads the native depth buffer as 16-bit samples, so it must hold at
                    // least Width × Heigth ushort values.
                    ushort* p = (ushort*)_griddata.depthImage_.ToPointer();

                    for (int i = 0; i < Width * Heigth; i++)
                    {
                        heightdata[i] = p[i];
                    }
                }

                // The texture is read as one byte per pixel and widened to ushort: a byte of 200
                // becomes 200.
                greydata = new ushort[Width * Heigth];
                for (int i = 0; i < greydata.Length; i++)
                {
                    byte value = Marshal.ReadByte(_griddata.textureData_, i);
                    greydata[i] = value;
                }
            }
            catch(Exception ex)
            {
                // Exceptions thrown while copying are turned into a logged error and a false
                // result instead of propagating.
                RunningLog.WriteError(VPModule.COMMON, "Camera3D", "WonsorSL", "0x00700017", $"RunCaptureThreadMethod exception={ex.Message}.");
                return false;
            }
            return true;

        }




        private void CalculateXYScale(string ProductID, ref double XYResolution)
        {
            // The ref output is always set to 0; the value chosen by product ID goes into
            // _xresolution instead.
            XYResolution = 0;
            switch (ProductID)
            {
                case "SL-M060-E":
                    _xresolution = 83;//微米/像素
                    break;
                case "SL-M100-E":
                    _xresolution = 138;//微米/像素
                    break;
                case "SL-M200-E":
                    _xresolution = 277;//微米/像素
                    break;
                case "SL-M300-E":
                    _xresolution = 416;
                    break;

                case "SL-01060-E":
                    _xresolution = 41;
                    break;
                case "SL-01100-E":
                    _xresolution = 69;
                    break;
                case "SL-01200-E":
                    _xresolution = 138;
                    break;
                case "SL-01300-E":
                    _xresolution = 208;
                    break;

                case "SL-05025":
                    _xresolution = 10;
                    break;
                case "SL-05050":
                    _xresolution = 20;
                    break;
                case "SL-05100":
                    _xresolution = 40;
                    break;
                case "SL-05150":
                    _xresolution = 61;
                    break;
                case "SL-05200-E":
                    _xresolution = 81;
                    break;
                case "SL-05800-E":
                    _xresolution = 326;
                    break;

                case "SL-051200-E":
                    _xresolution = 490;
                    break;
                case "SL-052000-E":
                    _xresolution = 816;
                    break;

                case "SL-16020-E":
                    _xresolution = 3;
                    break;
                case "SL-16050-E":
                    _xresolution = 9;
                    break;

                // Any product ID not listed falls through to 999000.
                default:
                    _xresolution = 999000;
                    break;
            }
        }

        protected virtual void OnConnectionLost()
        {
            // The null-conditional invoke does nothing when there are no subscribers.
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            this.DataArrived?.Invoke(this, e);
        }

        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }

        public int TriggerMode { get; set; }
        public event EventHandler ConnectionLost;
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        public int Handler
        {
            get { return _deviceHandler; }
        }

        public double Gain3D
        {
            get
            {
                // Each 3D camera parameter accessor reads the whole WSCamPara struct into the
                // shared para field first.
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                return para.gain;
            }
            set
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                // A float change of 0.000001 or less is ignored. For example, going from 1.0 to
                // 1.0000001 sends nothing to the device.
                if (Math.Abs(value - para.gain) > 0.000001)
                {
                    para.gain = value;
                    WSWrapper.SL_SET_CamParam(_deviceHandler, para);
                }
            }
        }

        public int ExposureNum
        {
            get
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                // The getter and the setter both use the device's exposure count, so a value
                // reads back as it was set.
                return para.exposureNum;
            }
            set
            {
                // A read-modify-write: the other fields in para keep their device values when the
                // struct is sent back.
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                if (value != para.exposureNum)
                {
                    para.exposureNum = value;
                    WSWrapper.SL_SET_CamParam(_deviceHandler, para);
                }
            }
        }

        public int Exposure3D_1st
        {
            get
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                return para.exposureTime;
            }
            set
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                if (value != para.exposureTime)
                {
                    para.exposureTime = value;
                    WSWrapper.SL_SET_CamParam(_deviceHandler, para);
                }
            }
        }

        public int Exposure3D_2nd
        {
            get
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                return para.exposureTime2;
            }
            set
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                if (value != para.exposureTime2)
                {
                    para.exposureTime2 = value;
                    WSWrapper.SL_SET_CamParam(_deviceHandler, para);
                }
            }
        }

        public int Exposure3D_3rd
        {
            get
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                return para.exposureTime3;
            }
            set
            {
                WSWrapper.SL_GET_CamParam(_deviceHandler, ref para);
                if (value != para.exposureTime3)
                {
                    para.exposureTime3 = value;
                    WSWrapper.SL_SET_CamParam(_deviceHandler, para);
                }
            }
        }

        public int MinGrayThre
        {
            get
            {
                // Min and max are always read and written as a pair, so changing one threshold
                // resends the device's current value of the other. The public fields are
                // overwritten on every access.
                WSWrapper.SL_GET_ReconThreshold(_deviceHandler, ref minGrayThre, ref maxGrayThre);
                return minGrayThre;
            }
            set
            {
                WSWrapper.SL_GET_ReconThreshold(_deviceHandler, ref minGrayThre, ref maxGrayThre);
                if (value != minGrayThre)
                {
                    minGrayThre = value;
                    WSWrapper.SL_SET_ReconThreshold(_deviceHandler, minGrayThre, maxGrayThre);
                }
            }
        }

        public int MaxGrayThre
        {
            get
            {
                WSWrapper.SL_GET_ReconThreshold(_deviceHandler, ref minGrayThre, ref maxGrayThre);
                return maxGrayThre;
            }
            set
            {
                WSWrapper.SL_GET_ReconThreshold(_deviceHandler, ref minGrayThre, ref maxGrayThre);
                if (value != maxGrayThre)
                {
                    maxGrayThre = value;
                    WSWrapper.SL_SET_ReconThreshold(_deviceHandler, minGrayThre, maxGrayThre);
                }
            }
        }

        public int NoiseRadius
        {
            get
            {
                // All four denoise values travel together, and a setter resends the three that it
                // does not change.
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                return noiseRadius;
            }
            set
            {
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                if (value != noiseRadius)
                {
                    noiseRadius = value;
                    WSWrapper.SL_SET_DenoiseParameters(_deviceHandler, noiseRadius, deno1, deno2, deno3);
                }
            }
        }

        public float DenoisePixel
        {
            get
            {
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                return deno1;
            }
            set
            {
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                // Values within 0.000001 of the device value are treated as unchanged and are not
                // written.
                if (Math.Abs(value - deno1) > 0.000001)
                {
                    deno1 = value;
                    WSWrapper.SL_SET_DenoiseParameters(_deviceHandler, noiseRadius, deno1, deno2, deno3);
                }
            }
        }

        public float DenoiseAverage
        {
            get
            {
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                return deno2;
            }
            set
            {
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                if (Math.Abs(value - deno2) > 0.000001)
                {
                    deno2 = value;
                    WSWrapper.SL_SET_DenoiseParameters(_deviceHandler, noiseRadius, deno1, deno2, deno3);
                }
            }
        }

        public float DenoiseVariance
        {
            get
            {
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                return deno3;
            }
            set
            {
                WSWrapper.SL_GET_DenoiseParameters(_deviceHandler, ref noiseRadius, ref deno1, ref deno2, ref deno3);
                if (Math.Abs(value - deno3) > 0.000001)
                {
                    deno3 = value;
                    WSWrapper.SL_SET_DenoiseParameters(_deviceHandler, noiseRadius, deno1, deno2, deno3);
                }
            }
        }

        public int SmoothParam
        {
            get
            {
                // Passes straight through to the device, with no caching or change check.
                return WSWrapper.SL_GET_SmoothParam(_deviceHandler);
            }
            set
            {
                WSWrapper.SL_SET_SmoothParam(_deviceHandler, value);
            }
        }

        public float MaxHeight
        {
            get
            {
                // Clamps both ends of the range into [MinHeight_MinValue, MaxHeight_MaxValue] and
                // pushes the result back only if something changed. With bounds -5..5 and a device
                // range of (6, 3), the min becomes -5 and (-5, 3) is written.
                WSWrapper.SL_GET_HeightRange(_deviceHandler, ref minheight, ref maxheight);
                bool reassign = false;
                if (minheight < MinHeight_MinValue || minheight > MaxHeight_MaxValue)
                {
                    minheight = MinHeight_MinValue;
                    reassign = true;
                }

                if (maxheight < MinHeight_MinValue || maxheight > MaxHeight_MaxValue)
                {
                    maxheight = MaxHeight_MaxValue;
                    reassign = true;
                }

                // Keeps the min strictly below the max. A device range of (2, 2) becomes (1.99,
                // 2).
                if (minheight >= maxheight)
                {
                    minheight = maxheight - 0.01f;
                    reassign = true;
                }

                if (reassign)
                {
                    WSWrapper.SL_SET_HeightRange(_deviceHandler, minheight, maxheight);
                }

                return maxheight;
            }
            set
            {
                // The setter re-reads the current minimum from the device before sending it.
                // No clamping is applied here.
                WSWrapper.SL_GET_HeightRange(_deviceHandler, ref minheight, ref maxheight);
                maxheight = value;
                WSWrapper.SL_SET_HeightRange(_deviceHandler, minheight, maxheight);
            }
        }

        public float MinHeight
        {
            get
            {
                // Uses the same clamping as the MaxHeight getter, but returns the minimum.
                WSWrapper.SL_GET_HeightRange(_deviceHandler, ref minheight, ref maxheight);
                bool reassign = false;
                if (minheight < MinHeight_MinValue || minheight > MaxHeight_MaxValue)
                {
                    minheight = MinHeight_MinValue;
                    reassign = true;
                }

                if (maxheight < MinHeight_MinValue || maxheight > MaxHeight_MaxValue)
                {
                    maxheight = MaxHeight_MaxValue;
                    reassign = true;
                }

                if (minheight >= maxheight)
                {
                    minheight = maxheight - 0.01f;
                    reassign = true;
                }

                if (reassign)
                {
                    WSWrapper.SL_SET_HeightRange(_deviceHandler, minheight, maxheight);
                }

                return minheight;
            }
            set
            {
                // The setter re-reads the current maximum from the device before sending it.
                // No clamping is applied here.
                WSWrapper.SL_GET_HeightRange(_deviceHandler, ref minheight, ref maxheight);
                minheight = value;
                WSWrapper.SL_SET_HeightRange(_deviceHandler, minheight, maxheight);
            }
        }

        /// <summary>
        /// Held only on this object; none of the calls in this class read it.
        /// </summary>
        public int BatchPoint
        {
            get;
            set;
        }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// An in-memory value only; the device exposure goes through the Exposure3D properties.
        /// </summary>
        public double Exposure
        {
            get;
            set;
        }

        public double SamplingCycle
        {
            get;
            set;
        }
    }
}
