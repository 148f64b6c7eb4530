/*
 * Drives a Phoskey 3D profile sensor through the phoskey_ss native API. Connect opens an Ethernet
 * link by IP and registers a batch callback; ReadZMap then triggers one batch and blocks until
 * that callback signals. The callback copies height and optional intensity buffers into fields,
 * scaling heights with ConvertZMapData, and ReadZMap packs those fields into a ZMapData.
 * _batchFailed and the ManualResetEvent form the handshake between them. Device parameters travel
 * as four-byte little-endian values through GetParam and SetParam, and a static IP map stops two
 * instances from opening one address.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Phoskey
{
	public class Phoskey3DDevice : IVPCamera3DDevice
	{
		private Phoskey3DDeviceInfo _info = null;


		/// <summary>
		/// Filled through the out parameter of ConvertZMapData inside the callback, then reported
		/// as ZResolution by ReadZMap.
		/// </summary>
		private double _heightRange;
		/// <summary>
		/// SDK handle for this instance, -1 while disconnected; every phoskey_ss call passes it.
		/// </summary>
		private int _deviceId = -1;

		/// <summary>
		/// Set from the SDK at Connect, then overwritten by the callback with the batch's actual
		/// row and point counts.
		/// </summary>
		private int m_Height;
		private int m_Width;
		private int[][] m_HeightData = new int[2][];
		private double m_xInterval;

		// 添加CallBack
		phoskey_ss.GLX8_2_BatchOneTimeCallBack batchOneTimeCallBack;

		//单次回调等待信号需要初始化ManualResetEvent（保证触发后通过WaitOne等待数据返回）
		protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);

		/// <summary>
		/// Set by the callback before it signals the event, so ReadZMap sees the failure once
		/// WaitOne returns.
		/// </summary>
		private volatile bool _batchFailed;


		public bool IsConnected { get; set; }

		public event EventHandler ConnectionLost;

		public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;

		public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;


		public Phoskey3DDevice(Phoskey3DDeviceInfo info)
		{
			this._info = info;
		}

		/// <summary>
		/// Connect and DisConnect both read IP from this info object, so this changes the address
		/// they open and the map key they use.
		/// </summary>
		public void UpdateInfo(string ip)
		{
			_info.IP = ip;
		}


		private void OnTimerCallBack(object state)
		{
		}



		private void CheckCameraLinkState()
		{
		}

		protected virtual void OnConnectionLost()
		{
			// Copying the delegate to a local first means an unsubscribe between the null check
			// and the call cannot make the call throw.
			EventHandler connectionLost = this.ConnectionLost;
			if (connectionLost == null)
			{
				return;
			}
			connectionLost(this, EventArgs.Empty);
		}



		protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
		{
			EventHandler<ICamera3DDataArrivedEventArgs> dataArrived = this.DataArrived;
			if (dataArrived == null)
			{
				return;
			}
			dataArrived(this, e);
		}

		/// <summary>
		/// 连接打开相机
		/// </summary>
		public void Connect()
		{
			if (InstanceLogBase.IsDebugEnable)
				RunningLog.WriteDebug(VPModule.VAR, "PhosKey", "Connect camera IP=" + _info.IP + " start.");

			if (this.IsConnected)
			{ //如果相机已经连接则不实行任何操作
				RunningLog.WriteInfo(VPModule.VAR, "PhosKey", "Connect camera IP=" + _info.IP + " block due is already connect.");
				return;
			}

			if (_deviceMap.ContainsKey(_info.IP))
			{
				RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700018", "IP=" + _info.IP + " Connect Failed due to IP is already used.");
				return;
			}

			// Ids only ever grow within the process: first connect gives count 0, maxID -1, so id
			// 0; after a disconnect, count is 0 again but maxID is 0, so id 1. _maxID advances
			// even if the open below fails.
			this._deviceId = _deviceMap.Count;
			if (_deviceId <= _maxID)
				_deviceId = _maxID + 1;
			_maxID = _deviceId;

			GLX8_2_ETHERNET_CONFIG ethernetInfo = new GLX8_2_ETHERNET_CONFIG();

			// The IP must be four dotted decimal parts from 0 to 255. Fewer parts throws
			// IndexOutOfRangeException, and a part that is not a number or is over 255 throws from
			// Convert.ToByte.
			string[] ipArray = _info.IP.Split('.');
			ethernetInfo.abyIpAddress = new byte[4] { Convert.ToByte(ipArray[0]), Convert.ToByte(ipArray[1]), Convert.ToByte(ipArray[2]), Convert.ToByte(ipArray[3]) };



			int ret = phoskey_ss.GLX8_2_EthernetOpen(this._deviceId, ref ethernetInfo);
			if (ret != 0)
			{
				//打开相机连接失败
				RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700018", string.Format("IP={0}, ID= {1}， GLX8_EthernetOpen Failed.Ret={2}", _info.IP, _deviceId, ret));
				return;
			}

			m_xInterval = phoskey_ss.GLX8_2_ProfileData_XPitch(this._deviceId, IntPtr.Zero);//Profile X轴间距
			m_Width = phoskey_ss.GLX8_2_ProfileDataWidth(this._deviceId, IntPtr.Zero); //Profile单轮廓数据点数
			m_Height = phoskey_ss.GLX8_2_ProfilePointSetCount(_deviceId, IntPtr.Zero); //返回BatchPoint填写的批处理轮廓的数量


			// Holding the delegate in a field keeps it reachable by the garbage collector while
			// native code still holds a pointer to it.
			batchOneTimeCallBack = new phoskey_ss.GLX8_2_BatchOneTimeCallBack(BatchOneTimeCallBack);
			ret = phoskey_ss.GLX8_2_SetBatchOneTimeDataHandler(this._deviceId, batchOneTimeCallBack);
			if (ret != 0)
			{
				RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700018", string.Format("IP={0} , ID= {1}，注册回调失败.Ret={2}", _info.IP, _deviceId, ret));
				return;
			}

			//加入到管理列表
			_deviceMap[_info.IP] = this._deviceId;
			IsConnected = true;
			if (InstanceLogBase.IsDebugEnable)
				RunningLog.WriteDebug(VPModule.VAR, "PhosKey", "Connect camera IP=" + _info.IP + " done.");
		}

		/// <summary>
		/// 释放资源
		/// </summary>
		public void Destroy()
		{
			this.DisConnect();
		}

		/// <summary>
		/// 断开相机连接
		/// </summary>
		public void DisConnect()
		{
			if (InstanceLogBase.IsDebugEnable)
				RunningLog.WriteDebug(VPModule.VAR, "PhosKey", "DisConnect camera IP=" + _info.IP + " .");

			// Measurement is stopped before the link is closed, and the IP is released from the
			// static map so another instance can connect to it.
			if (IsConnected)
			{
				phoskey_ss.GLX8_2_StopMeasure(this._deviceId);//设备关闭
				phoskey_ss.GLX8_2_CommClose(this._deviceId); //断开连接
				this.IsConnected = false;
				_deviceMap.Remove(this._info.IP);
				this._deviceId = -1;
			}
		}

		/// <summary>
		/// 读取高度数据
		/// </summary>
		public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 5000)
		{
			DateTime timeStart = DateTime.Now;
			if (InstanceLogBase.IsDebugEnable)
				RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("ReadZMap start height={0} of camera IP={1} .", height, _info.IP));

			if (height <= 0)
			{
				RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700017", string.Format("IP={0} , ID= {1}，Height is less or equal to 0, Height ={2}", _info.IP, this._deviceId, height));
				return new OperationResult<IZMapData>(string.Format("Height is less or equal to 0, Height ={0}", height));
			}

			//单次回调重置信号量
			_batchFailed = false;
			// Both must be cleared before the trigger, or a signal or failure left from an earlier
			// batch would end this wait at once.
			_snapImageWaitEvent.Reset();


			// The BatchPoint getter reads the value back from the device, so each call costs one
			// device read and writes only when the count changes.
			if (height != BatchPoint)
				BatchPoint = height;

			//读取高度数据
			IZMapData result = null;
			bool isSuccess = true;
			int ret = phoskey_ss.GLX8_2_StartMeasure(this._deviceId, timeout);

			ret = phoskey_ss.GLX8_2_TriggerOneBatch(this._deviceId);


			if (ret != 0)
			{
				RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700017", string.Format("IP={0} , ID= {1}，软触发失败.Ret={2}", _info.IP, _deviceId, ret));
				return new OperationResult<IZMapData>(string.Format("SoftWare Trigger Failed.Ret={0}", ret));
			}

			//数据处理完毕信号等待Deal函数消除信号
			if (!_snapImageWaitEvent.WaitOne(timeout) || _batchFailed)
			{
				ret = phoskey_ss.GLX8_2_StopMeasure(_deviceId);//设备关闭
				RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700017", string.Format("IP={0} , ID= {1}，批处理超时.Ret={2}", _info.IP, _deviceId, ret));
				isSuccess = false;
			}
			else
			{
				ret = phoskey_ss.GLX8_2_StopMeasure(_deviceId);//设备关闭,防止影响
				// These fields were written by the callback before it set the event, so they hold
				// this batch's data and sizes.
				result = new ZMapData()
				{
					Data = dataDepthMap,
					Intensity = dataIntensity,

					DataHeight = this.m_Height,
					DataWidth = this.m_Width,

					XResolution = (float)m_xInterval,
					YResolution = (float)m_xInterval,
					ZResolution = (float)this._heightRange,
				};
			}

			if (InstanceLogBase.IsDebugEnable)
			{
				DateTime timeEnd = DateTime.Now;
				RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("ReadZMap done isSuccess={0} height={1} of camera IP={2}, timeused={3}.", isSuccess, height, _info.IP, (timeEnd - timeStart).TotalMilliseconds));
			}

			// On success Message is empty; on failure it holds the translated height-data error
			// and Result is null.
			return new OperationResult<IZMapData>() { Result = result, IsSuccess = isSuccess, Message = isSuccess ? "" : TranslateHelper.Translate("Camera3D.HeightDataError") };
		}

		// 批处理中，批处理数据帧处理完后回调数据
		void BatchOneTimeCallBack(IntPtr info, IntPtr DataObj)
		{
			if (InstanceLogBase.IsDebugEnable)
				RunningLog.WriteDebug(VPModule.VAR, "PhosKey", "BatchOneTimeCallBack start of camera IP=" + _info.IP + " .");

			GLX8_2_STR_CALLBACK_INFO returnInfo = new GLX8_2_STR_CALLBACK_INFO();
			// info points to a native struct that is copied into managed memory here, so its
			// fields stay valid after the callback returns.
			returnInfo = (GLX8_2_STR_CALLBACK_INFO)Marshal.PtrToStructure(info, typeof(GLX8_2_STR_CALLBACK_INFO)); //回调时返回的结构体信息    

			//轮廓数据收信息验证
			if (returnInfo.returnStatus != 0)
			{
				// On every failure path the flag is raised before Set, so the waiting ReadZMap
				// never reads the data fields as if they were good.
				_batchFailed = true;
				this._snapImageWaitEvent.Set();
				RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700034", string.Format("IP={0} , ID= {1}，回调异常失败.Ret={2}", _info.IP, _deviceId, returnInfo));
				return;
			}

			m_Height = returnInfo.BatchPoints;
			m_Width = returnInfo.xPoints;
			//数据输出方式 0：横向输出   1：纵向输出  （输出方式0时需要交换X轴和Z轴）
			int direction = returnInfo.OutputDirection;
			//相机配置的头数量
			int headNum = returnInfo.HeadNumber;

			#region 获取高度与亮度数据
			//获取轮廓数据指针
			IntPtr[] ret = new IntPtr[headNum];
			IntPtr[] intensityRet = new IntPtr[headNum];
			// One slot is allocated per head. With two heads
			// each head overwrites the same buffers, and the last head wins.
			for (int headIndex = 0; headIndex < returnInfo.HeadNumber; headIndex++)
			{
				ret[headIndex] = phoskey_ss.GLX8_2_GetBatchProfilePoint(DataObj, headIndex);
				if (ret[headIndex] != IntPtr.Zero)
				{
					int[] dataPointSet = new int[m_Height * m_Width];
					//SDK需要输出成ushort[] 类型

					//复制数据
					System.Runtime.InteropServices.Marshal.Copy(ret[headIndex], dataPointSet, 0, m_Height * returnInfo.xPoints);

					//数据转换 int[] => ushort[]
					dataDepthMap = new ushort[m_Height * m_Width];
					dataDepthMap = ConvertZMapData(dataPointSet, out _heightRange);
				}
				else
				{
					_batchFailed = true;
					_snapImageWaitEvent.Set();
					RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700034", string.Format("IP={0} , ID= {1}，高度数据获取失败.{2}", _info.IP, _deviceId, headIndex));
					return;
				}

				//获取亮度数据
				if (this._imageType == PhoskeyImageTypeEnum.Height_Intensity)
				{
					intensityRet[headIndex] = phoskey_ss.GLX8_2_GetBatchIntensityPoint(DataObj, headIndex);
					if (intensityRet[headIndex] != IntPtr.Zero)
					{
						//SDK需要输出成ushort[] 类型
						byte[] intensityPointSet = new byte[m_Height * m_Width];
						dataIntensity = new ushort[m_Height * m_Width];

						//复制数据
						System.Runtime.InteropServices.Marshal.Copy(intensityRet[headIndex], intensityPointSet, 0, m_Height * returnInfo.xPoints);
						// Each intensity byte is widened to a ushort, so values stay in 0..255.
						for (int j = 0; j < intensityPointSet.Length; j++)
						{
							dataIntensity[j] = intensityPointSet[j];
						}
					}
					else
					{
						_batchFailed = true;
						_snapImageWaitEvent.Set();
						RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700034", string.Format("IP={0} , ID= {1}，亮度数据获取失败.{2}", _info.IP, _deviceId, headIndex));
						return;
					}
				}
				else
				{
					dataIntensity = null;
				}
			}
			#endregion

			// Success is signalled only after every head has been processed without an early
			// return.
			this._snapImageWaitEvent.Set();

			if (InstanceLogBase.IsDebugEnable)
				RunningLog.WriteDebug(VPModule.VAR, "PhosKey", "BatchOneTimeCallBack done of camera IP=" + _info.IP + " .");
		}

		protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
		{
			EventHandler<Camera3DLaserStatusChangedEventArgs> laserStatusChanged = this.LaserStatusChanged;
			if (laserStatusChanged == null)
			{
				return;
			}
			laserStatusChanged(this, new Camera3DLaserStatusChangedEventArgs(status));
		}

		//数据转换 int[] => ushort[]
		public static ushort[] ConvertZMapData(int[] data, out double heightRange)
		{
			// Heights are mapped linearly from [-10,000,000, 10,000,000] onto 1..65535, with 0
			// kept for missing or too-low points. Example: factor is 65534 / 20,000,000; a height
			// of 0 gives 10,000,000 × factor + 1 = 32768, min gives 1 and max gives 65535.
			ushort[] result = new ushort[data.Length];
			int max = 10000000;//取范围为10m,越大越精确(官方大概大12米)
			int min = -10000000;
			int diff = max - min;
			float factor = (ushort.MaxValue - 1f) / diff;
			// Each index reads and writes only its own element, so the parallel loop shares no
			// mutable state.
			Parallel.For(0, data.Length, (i) =>
			{
				// NullDataValue is below min, so both tests send it to 0.
				if (data[i] == NullDataValue || data[i] < min)//防止数组下标-1时数据丢失
				{
					result[i] = 0;//0标记为无穷远或者缺损
				}
				else if (data[i] > max)
				{
					// Points above max are clamped to 65535, the same code as a point exactly at
					// max.
					result[i] = ushort.MaxValue;//65535为无穷远或者缺损
				}
				else
				{
					result[i] = (ushort)Math.Min((float)ushort.MaxValue, ((data[i] - min) * factor) + 1);
				}
			});

			//高度范围单位为0.01mm
			heightRange = (diff / 100000.0) / (ushort.MaxValue - 1);
			return result;
		}


		public bool IOTrigger { get; set; }

		/// <summary>
		/// 相机曝光时间
		/// </summary>
		public double Exposure { get; set; }

		/// <summary>
		/// 批处理轮廓数量，就是连续获取20轮廓。（一次触发可以获取20轮廓数据）设置范围为1-50000,单位：轮廓
		/// </summary>
		public int BatchPoint
		{
			get
			{
				int _BatchPoint = GetParam("BatchPoint");


				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Get BatchPoint {0}.", _BatchPoint));
				return _BatchPoint;
			}
			set
			{
				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Set BatchPoint {0}.", value));
				SetParam("BatchPoint", value);
			}
		}

		public PhoskeyExposureEnum ExposurePhoskey
		{
			get
			{
				// The value is read from the device each time, not kept in a field.
				PhoskeyExposureEnum _ExposurePhoskey = (PhoskeyExposureEnum)this.GetParam("Exposure");

				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Get ExposurePhoskey {0}.", _ExposurePhoskey));
				return _ExposurePhoskey;
			}
			set
			{
				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Set ExposurePhoskey {0}.", value));

				SetParam("Exposure",(int) value);

				// The device's stored value is read back; if it differs, the setter runs again
				// with that value, writing it and reading once more until the two match.
				PhoskeyExposureEnum getValue = (PhoskeyExposureEnum)this.GetParam("Exposure");
				if (value != getValue)
				{
					this.ExposurePhoskey = getValue;
				}
			}
		}

		/// <summary>
		/// 设置相机运行进入任意状态后需要持续的时间。Phoskey固定采样周期1250us
		/// </summary>
		public double SamplingCycle
		{
			get
			{
				int samplingCycle = GetParam("SamplingCycle");

				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Get SamplingCycle {0}.", samplingCycle));
				return samplingCycle;
			}
			set
			{
				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Set SamplingCycle {0}.", value));

				// The double is truncated to int before writing: 2000.5 writes 2000, reads back
				// 2000, differs from 2000.5, so the setter re-runs with 2000.
				SetParam("SamplingCycle", (int) value);

				int newSamplingCycle = GetParam("SamplingCycle");
				if (value != newSamplingCycle)
					this.SamplingCycle = newSamplingCycle;
			}
		}

		/// <summary>
		/// Phoskey相机的触发模式: 0-internal Trigger 1-external Trigger
		/// </summary>
		public int TriggerMode
		{
			get
			{
				int triggerMode = GetParam("TriggerMode");


				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Get TriggerMode {0}.", triggerMode));

				return triggerMode;
			}
			set
			{
				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Set TriggerMode {0}.", (value + 1)));

				// The setter writes value + 1, so setting 0 stores 1, while the getter returns the
				// stored value as it is.
				SetParam("TriggerMode", value + 1);

			}
		}

		private PhoskeyImageTypeEnum _imageType;

		/// <summary>
		/// 读取图片类型：只有高度，或者高度与亮度
		/// </summary>
		public PhoskeyImageTypeEnum ImageType
		{
			get
			{
				this._imageType = (PhoskeyImageTypeEnum)GetParam("ImageType");
				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Get ImageType {0}.", _imageType));

				return this._imageType;
			}
			set
			{
				if (InstanceLogBase.IsDebugEnable)
					RunningLog.WriteDebug(VPModule.VAR, "PhosKey", string.Format("Set ImageType {0}.", value));

				this._imageType = value;
				SetParam("ImageType", (int)this._imageType);
			}
		}

		#region 相机参数获取
		/// <summary>
		/// 相机参数设置
		/// </summary>
		/// <param name="paramName"></param>
		/// <param name="parameter"></param>
		public void SetParam(string paramName, int parameter)
		{
			GLX8_TARGET_SETTING tag = new GLX8_TARGET_SETTING();

			tag = GetSettingsItem(paramName);

			// Splits the int into four bytes, low byte first: 5000 becomes {0x88, 0x13, 0x00,
			// 0x00}.
			byte[] data = new byte[] { (byte)parameter, (byte)(parameter >> 8), (byte)(parameter >> 16), (byte)(parameter >> 24) };
			uint uL = 0;

			using (PinnedObject pinnedBuffer = new PinnedObject(data))
			{
				// The pinned buffer's pointer is handed to native code only inside this using
				// block; on a nonzero return the error is logged and nothing is thrown.
				int ret = phoskey_ss.GLX8_SetSetting(_deviceId, (byte)1, tag, pinnedBuffer.Pointer, 4, ref uL);
				if (ret != 0)
				{
					RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x0070003E", "Set " + paramName + " falied！");
					return;
				}


				RunningLog.WriteInfo(VPModule.Device, "Camera3D", "Phoskey", "Set " + paramName + " success");
			}
		}

		//获取相机参数
		public int GetParam(string paramName)
		{
			int parameter = 0;
			GLX8_TARGET_SETTING tag = new GLX8_TARGET_SETTING();

			tag = GetSettingsItem(paramName);
			byte[] readData = new byte[4];
			uint uL = 0;

			using (PinnedObject pinnedBuffer = new PinnedObject(readData))
			{
				int ret = phoskey_ss.GLX8_GetSetting(_deviceId, (byte)1, tag, pinnedBuffer.Pointer, 4, ref uL);
				if (ret != 0)
				{
					RunningLog.WriteError(VPModule.Device, "Camera3D", "Phoskey", "0x00700042", "Get " + paramName + " falied！");
					// A failed read returns 0, the same value as a stored zero, so callers cannot
					// tell them apart.
					return parameter;
				}
				//查询数组中每一个数据位
				for (int i = 0; i < readData.Length; i++)
				{
					//运算乘法将每一位还原成int值
					parameter = parameter + readData[i] * (int)Math.Pow(256, i);
				}

				RunningLog.WriteInfo(VPModule.Device, "Camera3D", "Phoskey", "Get " + paramName + " success");
			}

			return parameter;
		}

		//设置相机参数项
		private GLX8_TARGET_SETTING GetSettingsItem(string paramName)
		{
			byte[] settings = new byte[3];

			// Only these five names select a tag; any other name falls to default, keeps the bytes
			// as allocated and raises no error.
			switch (paramName)
			{
				//曝光
				case "Exposure":  //曝光时间
					settings[0] = 0x10; settings[1] = 0x01; settings[2] = 0x06;
					break;

				//批处理轮廓数量
				case "BatchPoint":
					settings[0] = 0x10; settings[1] = 0x00; settings[2] = 0x0A;
					break;

				//相机采样周期
				case "SamplingCycle":
					settings[0] = 0x10; settings[1] = 0x00; settings[2] = 0x02;
					break;

				//相机触发模式
				case "TriggerMode":
					settings[0] = 0x10; settings[1] = 0x00; settings[2] = 0x01;
					break;

				//相机触发输出类型，亮度数据等（批处理模式下，只能设置为0 亮度数据， 1表示亮度数据不可用）
				case "ImageType":
					settings[0] = 0x10; settings[1] = 0x00; settings[2] = 0x21;
					break;

				default:
					break;
			}

			GLX8_TARGET_SETTING tag = new GLX8_TARGET_SETTING()
			{
				byType = settings[0],
				byCategory = settings[1],
				byItem = settings[2]
			};

			return tag;
		}


		#endregion


		/// <summary>
		/// Static, so it is shared by every instance in the process: it maps an IP to the device id
		/// that has it open.
		/// </summary>
		private static Dictionary<string, int> _deviceMap = new Dictionary<string, int>();

		private static int _maxID = -1;

		private const int NullDataValue = -1000000000;

		private ushort[] dataDepthMap;
		private ushort[] dataIntensity;

	}
}
