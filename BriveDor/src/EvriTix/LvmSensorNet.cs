/*
 * Wraps a QuatanoSensorNet device behind numeric parameter IDs and raises events carrying depth
 * and intensity data as managed UInt16 arrays. The expected order is Initializte (create and
 * connect), SetProfileCount (allocate and bind buffers), EnableAsync (register the frame
 * callback), then Start and Stop, with FreeBuffer and Dispose releasing things in reverse. Every
 * method uses the shared sensor field, so calls made before Initializte or after Dispose hit a
 * null reference. Results are integer codes: 40002 for an ID the chosen overload does not handle,
 * and 90000 where a try block catches an exception. Frames reach callBack, which copies native
 * memory into new arrays and passes them to subscribers.
 */
using BriveDor;
using System;
using System.Runtime.InteropServices;
namespace EvriTix
{
    public class LvmSensorNet
    {
        #region 常量

        //配置参数
        public const int Cfg_ExposureTime = 1;                         //整体曝光时间
        /// <summary>
        /// Cfg_GainK is read and written only through the float overloads of SetParameter and
        /// GetParameter, so passing it to the int overloads returns 40002.
        /// </summary>
        public const int Cfg_GainK = 2;                                //激光器调制增益调节参数1,设置里面包括该参数
        public const int Cfg_GainOffset = 3;                           //激光调制增益调节参数2，设备里面包括该参数
        public const int Cfg_GainPga = 4;                              //精度参数调整，设备里面包括该参数
        public const int Cfg_Vramp = 5;                                //精度参数调整，设备里面包括该参数

        //排错参数
        public const int Cfg_TopEdge = 20;
        /// <summary>
        /// The two edge IDs are write-only here, and each write sends both edges together; see the
        /// Cfg_TopEdge and Cfg_BottomEdge cases in the int SetParameter.
        /// </summary>
        public const int Cfg_BottomEdge = 21;




        //激光参数
        public const int Laser_Enable = 101;                            //关灯开闭
        public const int Laser_ArrayEnable = 102;                       //关灯数组
        public const int Laser_Power = 103;                             //关灯功率

        //深度图参数
        public const int Depth_XScale = 201;                             //X轴比例 
        /// <summary>
        /// Depth_XScale and Depth_ZScale can only be read, through the float GetParameter;
        /// Depth_YScale can also be written, and goes to SetTriggerScale and GetTriggerScale.
        /// </summary>
        public const int Depth_YScale = 202;                             //Y轴比例 
        public const int Depth_ZScale = 203;                             //Z轴比例 

        //采集控制参数
        public const int Capture_CtrlType = 301;                         //采集控制类型
        /// <summary>
        /// Trigger input type, ratio, control type and control mode go through the int overloads;
        /// Capture_TimeTriggerFreq goes through the float overloads.
        /// </summary>
        public const int Capture_TriggerInputType = 302;                //输入触发类型
        public const int Capture_TimeTriggerFreq = 303;                 //定时触发频率
        public const int Capture_Ratio = 304;                           //分频比
        public const int Capture_Phase = 305;                           //相位
        public const int Capture_CtrlMode = 306;                        //工作模式

        //结果图
        public const int Depth_Width = 901;                             //深度图宽度
        /// <summary>
        /// Both width IDs can only be read, and both are answered by
        /// GetDepthMapWidth(sensor.GrabLines).
        /// </summary>
        public const int Intensity_Width = 902;                         //灰度图宽度


        #endregion
        /// <summary>
        /// Assigned in Initializte and set back to null in Dispose. SetParameter and GetParameter
        /// have no try block, so a null sensor there throws to the caller instead of returning
        /// 90000.
        /// </summary>
        private QuatanoSensorNet sensor = null;                             //设备句柄
        /// <summary>
        /// Keeping the delegate in a field keeps it reachable for as long as this object lives, so
        /// it is not garbage-collected while EnableAsyncMode still holds it for incoming frames.
        /// </summary>
        private lvm_frame_cb_t cbFrame = null;                          //异步模式下图像返回句柄,用于指向后面定义的方法
        /// <summary>
        /// In HS mode the array is lines by width, holding only the newest rows. Otherwise it is
        /// height by width, holding the whole frame. The height argument is always the frame header
        /// height.
        /// </summary>
        public delegate void GetDepthMapDataEventHandle(UInt16[,] data, int height, int width, int lines);  //返回一帧深度图数据，回调，用于返回数据
        public event GetDepthMapDataEventHandle getDepthMapDataEvent = null;  //获得多行数据
        public delegate void GetIntensityDataEventHandle(UInt16[,] data, int height, int width, int lines); //返回一帧灰度图数据，回调，用于返回数据
        public event GetIntensityDataEventHandle getIntensityDataEvent = null; //获得多行数据



        /// <summary>
        /// Each callback replaces these fields with newly allocated arrays, so a subscriber can
        /// keep the array it received without it being overwritten by the next frame.
        /// </summary>
        private UInt16[,] DepthMapDataTemp;
        private UInt16[,] IntensityDataTemp;
        public LvmSensorNet()
        {

        }
        /// <summary>
        /// 创建SDK操作句柄
        /// </summary>
        /// <param name="ip">SDK的IP</param>
        /// <param name="modeType">采集SDK的设备类型</param>
        /// <returns></returns>
        public int Initializte(string ip, int modeType)
        {
            try
            {
                // InitSDK is static but runs after the instance is constructed; CreateDevice must
                // come before ConnectDevice, because the connect call takes no address.
                sensor = new QuatanoSensorNet();
                QuatanoSensorNet.InitSDK("LOG", null);
                IntPtr handle = sensor.CreateDevice(ip, (DevTypeEnum)modeType);
                // The result reported to the caller is sensor.ErrorCode read after connecting, not
                // ConnectDevice's own return value in ret.
                int ret = sensor.ConnectDevice();
                // Building the delegate here is what gives EnableAsync a non-null callback;
                // callBack also returns -1 if this field is null.
                cbFrame = new lvm_frame_cb_t(callBack); //异步模式下图像返回句柄
                return (int)sensor.ErrorCode;
            }
            catch (Exception)
            {
                return 90000;
            }
        }

        /// <summary>
        /// 参数设置：整型
        /// </summary>
        /// <param name="nId">参数ID</param>
        /// <param name="value">参数值：整型</param>
        /// <returns>0：成功，其他：失败</returns>
        public int SetParameter(int nId, int value)
        {
            int ret = 0;
            // PtrToStructure copies native device memory into managed structs on every call,
            // whatever the ID. The edge cases therefore use the other edge's value as it stands in
            // device memory at this moment.
            lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(sensor.DevHandle, typeof(lvm_dev_t));
            lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));

            switch (nId)
            {
                case LvmSensorNet.Cfg_ExposureTime: //曝光时间               
                    ret = sensor.SetExposureTime1(value);
                    break;
                case LvmSensorNet.Capture_TriggerInputType: //输入触发类型
                    ret = sensor.SetTriggerSource((TriggerTypeEnum)value);
                    break;
                case LvmSensorNet.Capture_Ratio: //设置输入触发分频比
                    ret = sensor.SetTriggerRadio((UInt32)value);
                    break;
                case LvmSensorNet.Capture_CtrlType://采集控制类型
                    ret = sensor.SetCaptureControlMode(value);
                    break;
                case LvmSensorNet.Capture_CtrlMode://采集工作模式
                    ret = sensor.SetCtrlMode((UInt32)value);
                    break;
                case LvmSensorNet.Cfg_TopEdge://首行偏移
                    // Only one edge changes and the other is kept. For example, setting
                    // Cfg_TopEdge to 10 while bottom_edge is 500 calls SetCaptureLineRange(10,
                    // 500).
                    int sh = config_param.bottom_edge;
                    ret = sensor.SetCaptureLineRange(value, sh);
                    break;
                case LvmSensorNet.Cfg_BottomEdge://末行偏移
                    int th = config_param.top_edge;
                    ret = sensor.SetCaptureLineRange(th, value);
                    break;
                default:
                    // Reached for IDs this overload does not handle, such as Depth_YScale, which
                    // must be sent as a float.
                    ret = 40002;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 参数设置：浮点
        /// </summary>
        /// <param name="nId">参数ID</param>
        /// <param name="value">参数值：浮点</param>
        /// <returns>0：成功，其他：失败</returns>
        public int SetParameter(int nId, float value)
        {
            int ret = 0;
            switch (nId)
            {
                case LvmSensorNet.Cfg_GainK://激光增益
                    ret = sensor.SetLaserGain(value);
                    break;
                case LvmSensorNet.Capture_TimeTriggerFreq://定时触发频率
                    ret = sensor.SetTriggerFrequency(value);
                    break;
                // The Y scale is written through SetTriggerScale; the float GetParameter reads it
                // back through GetTriggerScale.
                case LvmSensorNet.Depth_YScale: //深度图Y轴比例
                    ret = sensor.SetTriggerScale(value);
                    break;
                default:
                    ret = 40002;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 获取参数：整型
        /// </summary>
        /// <param name="nId">参数ID</param>
        /// <param name="value">参数值：整型</param>
        /// <returns>0：成功，其他：失败</returns>
        public int GetParameter(int nId, ref int value)
        {
            int ret = 0;
            // The temporaries are seeded from the incoming value so the ref calls start with it,
            // and the result is cast back to int afterwards. On the default case value is left
            // unchanged.
            UInt32 tempU32 = (UInt32)value;
            TriggerTypeEnum tempType = (TriggerTypeEnum)value;
            CtrlTypeEnum tempCtrlType = (CtrlTypeEnum)value;
            switch (nId)
            {
                case LvmSensorNet.Cfg_ExposureTime: //激光曝光时间                
                    ret = sensor.GetExposureTime1(ref value);
                    break;
                case LvmSensorNet.Capture_TriggerInputType://输入触发类型
                    ret = sensor.GetTriggerSource(ref tempType);
                    value = (int)tempType;
                    break;
                case LvmSensorNet.Capture_Ratio://分频比
                    ret = sensor.GetTriggerRadio(ref tempU32);
                    value = (int)tempU32;
                    break;
                case LvmSensorNet.Capture_CtrlType://采集控制类型
                    ret = sensor.GetCaptureControlMode(ref tempCtrlType);
                    value = (int)tempCtrlType;
                    break;
                case LvmSensorNet.Capture_CtrlMode://采集工作模式
                    ret = sensor.GetCtrlMode(ref tempU32);
                    value = (int)tempU32;
                    break;
                case LvmSensorNet.Depth_Width://深度图宽度
                    // value is assigned straight from the return value and ret stays 0, so the
                    // width cases report success whatever width comes back.
                    value = sensor.GetDepthMapWidth(sensor.GrabLines);//传入的参数为采集图像总行数  
                    break;
                case LvmSensorNet.Intensity_Width://灰度图宽度
                    value = sensor.GetDepthMapWidth(sensor.GrabLines);//传入的参数为采集图像总行数  
                    break;
                default:
                    ret = 40002;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 获取参数：浮点
        /// </summary>
        /// <param name="nId">参数ID</param>
        /// <param name="value">参数值：浮点</param>
        /// <returns>0：成功，其他：失败</returns>
        public int GetParameter(int nId, ref float value)
        {
            int ret = 0;
            // The X, Y and Z scale getters take a double by ref, so the result is narrowed to
            // float afterwards and may lose precision.
            double tempfloat = value;
            switch (nId)
            {
                case LvmSensorNet.Cfg_GainK://激光器增益
                    ret = sensor.GetLaserGain(ref value);
                    break;
                case LvmSensorNet.Capture_TimeTriggerFreq://定时触发频率设置
                    ret = sensor.GetTriggerFrequency(ref value);
                    break;
                case LvmSensorNet.Depth_XScale://深度图X轴比例
                    ret = sensor.GetXAixScale(ref tempfloat);
                    value = (float)tempfloat;
                    break;
                case LvmSensorNet.Depth_YScale://深度图Y轴比例
                    ret = sensor.GetTriggerScale(ref tempfloat);
                    value = (float)tempfloat;
                    break;
                case LvmSensorNet.Depth_ZScale://深度图Z轴比例
                    ret = sensor.GetZAixScale(ref tempfloat);
                    value = (float)tempfloat;
                    break;
                default:
                    ret = 40002;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 分配用于存储的缓冲区
        /// 该函数需要在在获取设备信息之后调用
        /// </summary>
        /// <param name="mode">采集模式</param>
        /// <param name="lines">最差行数（来自设备信息）</param>
        /// <param name="frameNum">帧数</param>
        /// <returns>0：成功，其他：失败</returns>
        public int SetProfileCount(GrabModeEnum mode, int lines, int frameNum = 2)
        {
            try
            {
                // Any mode other than INTENSITY_DEPTHMAP, including unlisted ones, gets the same
                // allocation as DEPTHMAP. frameNum defaults to 2.
                IntPtr handle = IntPtr.Zero;              
                switch (mode)
                {
                    case GrabModeEnum.DEPTHMAP:
                        handle = sensor.AllocDepthMapBuffer(1, lines, frameNum);//深度图buffer
                        break;
                    case GrabModeEnum.INTENSITY_DEPTHMAP:
                        handle = sensor.AllocDepthMapBuffer(3, lines, frameNum);//深度图+灰度图buffer
                        break;
                    default:
                        handle = sensor.AllocDepthMapBuffer(1, lines, frameNum);//深度图buffer
                        break;
                }
                // On an allocation error the method returns before BindBuffer, so a failed handle
                // is never bound.
                if (sensor.ErrorCode != 0)
                    return (int)sensor.ErrorCode;
                sensor.BindBuffer(handle);               
                return (int)sensor.ErrorCode;
            }
            catch (Exception)
            {
                return 90000;
            }
        }

        /// <summary>
        /// 异步取流
        /// 由用户设置回调函数实现图像数据处理
        /// </summary>
        /// <param name="isHs">是否是hs设备</param>
        /// <returns>0：成功，其他：失败</returns>
        public int EnableAsync(bool isHs)
        {
            try
            {
                // The isHs flag given here is separate from the sensor.IsHsMode check in callBack,
                // which picks between copying only the newest lines and copying whole frames.
                sensor.EnableAsyncMode(cbFrame, isHs);
                return (int)sensor.ErrorCode;
            }
            catch (Exception)
            {
                return 90000;
            }
        }

        /// <summary>
        /// 开启触发控制
        /// </summary>
        /// <returns>0：成功，其他：失败</returns>
        public int Start()
        {
            try
            {
                // Returns TriggerEnableCtrl's code directly, unlike Initializte and
                // SetProfileCount, which report sensor.ErrorCode.
                return sensor.TriggerEnableCtrl(true);
            }
            catch (Exception)
            {
                return 90000;
            }
        }

        /// <summary>
        /// 停止触发控制
        /// </summary>
        /// <returns>0：成功，其他：失败</returns>
        public int Stop()
        {
            try
            {
                return sensor.TriggerEnableCtrl(false);
            }
            catch (Exception)
            {
                return 90000;
            }
        }
        /// <summary>
        /// 释放buffer
        /// </summary>
        /// <returns>0：成功，其他：失败</returns>
        public int FreeBuffer()
        {
            try
            {
                int ret = 0;
                // Grabbing is stopped before the buffers are released. Only FreeBuffer's code is
                // returned, so a GrabStop error does not appear in the result.
                ret = sensor.GrabStop();
                ret = sensor.FreeBuffer();
                return ret;
            }
            catch (Exception)
            {
                return 90000;
            }
        }


        /// <summary>
        /// 释放资源
        /// 退出时候会自动完成
        /// 一般不用用户调用
        /// </summary>
        public void Dispose()
        {
            // Disconnects before destroying the device. Exceptions are swallowed, and if
            // DisconnectDevice throws, sensor is not set to null.
            try
            {
                sensor.DisconnectDevice();
                sensor.DestroyDevice();
                sensor = null;
            }
            catch (Exception)
            {
            }
        }

        #region 异步模式下图像返回回调方法
        /// <summary>
        /// Returns 0 after handling a frame, -1 if no callback delegate is stored, and 90000 if
        /// anything throws. Exceptions thrown by event subscribers also end up in the catch,
        /// because they run inside the try.
        /// </summary>
        private int callBack(IntPtr dev, IntPtr frame, IntPtr data, int lines)
        {
            try
            {
                if (cbFrame == null)
                    return -1;
                GC.KeepAlive(cbFrame);
                if (sensor.IsHsMode)
                {
                    if(sensor.GrabMode == BriveDor.GrabModeEnum.DEPTH_MAP)
                    {
                        lvm_depth_map_t dm = (lvm_depth_map_t)Marshal.PtrToStructure(frame, typeof(lvm_depth_map_t));
                        //深度
                        DepthMapDataTemp = new UInt16[lines, dm.head.width];
                        // In HS mode the depth data pointer already points at the new rows, so
                        // lines times width elements are copied from its start without any offset.
                        QuatanoSensorNet.MyCopy(data, DepthMapDataTemp, 0, lines * (int)dm.head.width);
                        lvm_dev_t vt = (lvm_dev_t)Marshal.PtrToStructure(dev, typeof(lvm_dev_t));
                        getDepthMapDataEvent?.Invoke(DepthMapDataTemp, (int)dm.head.height, (int)dm.head.width, lines);
                        //灰度
                        if (sensor.DepthMapIntensityEnable)
                        {
                            lvm_image_t img = (lvm_image_t)Marshal.PtrToStructure(dm.intensity_img, typeof(lvm_image_t));
                            IntPtr dataTEMP = img.data + ((int)img.head.width) * ((int)img.head.height - lines) * 2;
                            IntensityDataTemp = new UInt16[lines, img.head.width];
                            QuatanoSensorNet.MyCopy(dataTEMP, IntensityDataTemp, 0, lines * (int)img.head.width);
                            getIntensityDataEvent?.Invoke(IntensityDataTemp, (int)img.head.height, (int)img.head.width, lines);
                        }
                    }
                    else if (sensor.GrabMode == BriveDor.GrabModeEnum.POINT_CLOUD)
                    {
                        lvm_point_cloud_t pcld = (lvm_point_cloud_t)Marshal.PtrToStructure(frame, typeof(lvm_point_cloud_t));
                        //深度
                        if (sensor.PcldDepthMapEnable)
                        {
                            lvm_depth_map_t dm = (lvm_depth_map_t)Marshal.PtrToStructure(pcld.dm, typeof(lvm_depth_map_t));
                            // This uses the same bottom-rows offset as the intensity image, but
                            // applied to the depth map inside the point cloud frame rather than to
                            // the data argument.
                            IntPtr dataTEMP = dm.data + ((int)dm.head.width) * ((int)dm.head.height - lines) * 2;
                            DepthMapDataTemp = new UInt16[lines, dm.head.width];
                            QuatanoSensorNet.MyCopy(dataTEMP, DepthMapDataTemp, 0, lines * (int)dm.head.width);
                            lvm_dev_t vt = (lvm_dev_t)Marshal.PtrToStructure(dev, typeof(lvm_dev_t));
                            getDepthMapDataEvent?.Invoke(DepthMapDataTemp, (int)dm.head.height, (int)dm.head.width, lines);
                        }
                    }
                }
                else
                {
                    if (sensor.GrabMode == BriveDor.GrabModeEnum.DEPTH_MAP)
                    {
                        lvm_depth_map_t dm = (lvm_depth_map_t)Marshal.PtrToStructure(frame, typeof(lvm_depth_map_t));
                        //深度
                        DepthMapDataTemp = new UInt16[dm.head.height, dm.head.width];
                        // Outside HS mode the whole height by width image is copied from dm.data,
                        // and the data argument is not used.
                        QuatanoSensorNet.MyCopy(dm.data, DepthMapDataTemp, 0, (long)(dm.head.width * dm.head.height));
                        // lines is passed on unchanged, even though the array here holds the full
                        // frame height.
                        getDepthMapDataEvent?.Invoke(DepthMapDataTemp, (int)dm.head.height, (int)dm.head.width, lines);
                        //灰度
                        if (sensor.DepthMapIntensityEnable)
                        {
                            lvm_image_t img = (lvm_image_t)Marshal.PtrToStructure(dm.intensity_img, typeof(lvm_image_t));
                            IntensityDataTemp = new UInt16[img.head.height, img.head.width];
                            QuatanoSensorNet.MyCopy(img.data, IntensityDataTemp, 0, (long)(img.head.width * img.head.height));
                            getIntensityDataEvent?.Invoke(IntensityDataTemp, (int)img.head.height, (int)img.head.width, lines);
                        }
                    }
                    else if (sensor.GrabMode == BriveDor.GrabModeEnum.POINT_CLOUD)
                    {
                        // In point cloud mode only the embedded depth map is delivered, and only
                        // when PcldDepthMapEnable is set; no intensity event is raised here.
                        lvm_point_cloud_t pcld = (lvm_point_cloud_t)Marshal.PtrToStructure(frame, typeof(lvm_point_cloud_t));

                        //深度
                        if (sensor.PcldDepthMapEnable)
                        {
                            lvm_depth_map_t dm = (lvm_depth_map_t)Marshal.PtrToStructure(pcld.dm, typeof(lvm_depth_map_t));
                            DepthMapDataTemp = new UInt16[dm.head.height, dm.head.width];
                            QuatanoSensorNet.MyCopy(dm.data, DepthMapDataTemp, 0, (long)(dm.head.width * dm.head.height));
                            getDepthMapDataEvent?.Invoke(DepthMapDataTemp, (int)dm.head.height, (int)dm.head.width, lines);
                        }

                    }
                }

                // Returns 0 even when no branch matched the grab mode and no event was raised.
                return 0;
            }
            catch (Exception)
            {
                return 90000;
            }
        }
        #endregion
    }
}
