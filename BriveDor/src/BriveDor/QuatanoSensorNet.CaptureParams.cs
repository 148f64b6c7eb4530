/*
 * Exposes device settings such as the region of interest, plugin configuration, point-cloud
 * loading, depth-map width and capture and configuration parameters, by calling native functions
 * or by editing parameter structs reached through the device struct at DevHandle. Most instance
 * methods follow one shape. A guard checks the connection, the handle and sometimes argument
 * ranges. Then comes a native call or a read, modify and write-back of a parameter struct,
 * followed by lvm_set_param; after it, error_code is re-read from the device struct, turned into
 * errorMsg by FindErrorDescribe, and logged with AddLog. errorCode and errorMsg are instance state
 * that each call overwrites, so callers read them right after the call. The static MyCopy
 * overloads copy raw bytes from native memory into pinned managed arrays under a shared lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace BriveDor
{
	public partial class QuatanoSensorNet
	{
		/// <summary>
		/// Applies ROI settings from the file at roiPath. Once the guards pass, it returns the
		/// native result, which stays 0 if the call throws. A guard failure returns (int)errorCode
		/// instead, so the return value alone cannot tell the two cases apart; callers should check
		/// errorCode as well.
		/// </summary>
		public int SetRoiParam(string roiPath)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				try
				{
					// The native call reports its detailed status by writing error_code into the
					// device struct behind DevHandle. PtrToStructure gives a managed copy, so the
					// struct must be read again after the call to see the new code.
					result = lvm_set_roi_param(DevHandle, roiPath);
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					// The full exception text, including the stack trace, replaces any table
					// description. This path still logs and returns result below, not the
					// SDK_EXCEPTION value.
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
				}
				AddLog(string.Format("{0} lvm_set_roi_param(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), roiPath, result, errorCode, errorMsg));
				return result;
			}
			// Only guard failures reach this point here, and each guard sets a code other than
			// SDK_EXCEPTION, so the message is looked up from the guard's code.
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_roi_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), roiPath, errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Same flow as SetRoiParam, but the ROI table pointer, index array and static index go
		/// straight to the native call, with no file in between. None of the arguments is checked
		/// here.
		/// </summary>
		public int SetRoiParamDirect(int roiEnable, nint roiTable, uint[] indexVal, int staticRoiIndex)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				try
				{
					result = lvm_set_roi_param_direct(DevHandle, roiEnable, roiTable, indexVal, staticRoiIndex);
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
				}
				// The placeholders are out of numeric order so the log lists the arguments in
				// signature order. roiTable, indexVal and staticRoiIndex are appended as {6}, {7}
				// and {8} after the status fields {3} to {5}.
				AddLog(string.Format("{0} lvm_set_roi_param_direct(0x{1:x16} {2} {6} {7} {8}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), roiEnable, result, errorCode, errorMsg, roiTable, indexVal, staticRoiIndex));
				return result;
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_roi_param_direct(0x{1:x16} {2} {5} {6} {7}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), roiEnable, errorCode, errorMsg, roiTable, indexVal, staticRoiIndex));
			return (int)errorCode;
		}

		/// <summary>
		/// Loads a plugin configuration file into the device through the native call, using the
		/// same guard, error read-back and logging shape as SetRoiParam.
		/// </summary>
		public int LoadPluginConfig(string filePath)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				try
				{
					result = lvm_load_plugin_config(DevHandle, filePath);
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
				}
				AddLog(string.Format("{0} lvm_load_plugin_config(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), filePath, result, errorCode, errorMsg));
				return result;
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_load_plugin_config(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), filePath, errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// The native call's return value is not stored, so result stays 0 on every path that
		/// reaches the call. The device status can be read only from errorCode.
		/// </summary>
		public int SetDevicePluginsEnable(int enable)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				try
				{
					lvm_set_dev_plugins_enable(DevHandle, enable);
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
				}
				AddLog(string.Format("{0} lvm_set_dev_plugins_enable(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), enable, result, errorCode, errorMsg));
				return result;
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_dev_plugins_enable(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), enable, errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// lvm_load_pcd takes no device handle, yet this method still requires a connection and a
		/// handle, because the error code is read from the device struct afterwards. On a guard
		/// failure it returns false and the caller's points value is left as passed in.
		/// </summary>
		public bool LoadPcd(string file, ref nint points)
		{
			bool loaded = false;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				try
				{
					loaded = lvm_load_pcd(file, points);
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
				}
				// points is formatted here as a plain number, not in the hex form used for handles
				// elsewhere.
				AddLog(string.Format("{0} lvm_load_pcd({1} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, file, points, loaded, errorCode, errorMsg));
				return loaded;
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_load_pcd({1} {2}) error_code:{3} error_msg:{4}", SN, file, points, errorCode, errorMsg));
			return false;
		}

		/// <summary>
		/// Returns the native width for the given height. A guard failure returns the error code
		/// cast to int, which could be mistaken for a width, so errorCode must be checked.
		/// </summary>
		public int GetDepthMapWidth(int height)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				try
				{
					result = lvm_get_depth_map_width(DevHandle, height);
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
				}
				AddLog(string.Format("{0} lvm_get_depth_map_width(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), height, result, errorCode, errorMsg));
				return result;
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_get_depth_map_width(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), height, errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Copies length elements of T from native memory at source into destination, starting at
		/// element startIndex. For example, float with length 1000 gives 4 × 1000 = 4000 bytes.
		/// Nothing here checks that startIndex + length fits in the array, so the caller must make
		/// sure it does.
		/// </summary>
		public static void MyCopy<T>(nint source, T[] destination, int startIndex, long length) where T : struct
		{
			// lockobj is static, so copies from every instance and every overload run one at a
			// time.
			lock (lockobj)
			{
				// Pinning stops the garbage collector from moving the array while the raw address
				// is in use. The finally block frees the pin even if the copy throws.
				GCHandle gCHandle = GCHandle.Alloc(destination, GCHandleType.Pinned);
				try
				{
					nint destinationAddress = Marshal.UnsafeAddrOfPinnedArrayElement(destination, startIndex);
					long byteCount = Marshal.SizeOf(typeof(T)) * length;
					CopyMemory(destinationAddress, source, (nuint)byteCount);
				}
				finally
				{
					gCHandle.Free();
				}
			}
		}

		/// <summary>
		/// Same as the long overload, but the byte count is computed in int. Products above
		/// int.MaxValue, for example 8-byte elements with length 300,000,000, need the long
		/// overload.
		/// </summary>
		public static void MyCopy<T>(nint source, T[] destination, int startIndex, int length) where T : struct
		{
			lock (lockobj)
			{
				GCHandle gCHandle = GCHandle.Alloc(destination, GCHandleType.Pinned);
				try
				{
					nint destinationAddress = Marshal.UnsafeAddrOfPinnedArrayElement(destination, startIndex);
					int byteCount = Marshal.SizeOf(typeof(T)) * length;
					CopyMemory(destinationAddress, source, (nuint)byteCount);
				}
				finally
				{
					gCHandle.Free();
				}
			}
		}

		/// <summary>
		/// For the two-dimensional array, startIndex counts elements over the whole array in
		/// row-major order. For example, in a [4,100] array, index 250 addresses element [2,50].
		/// length likewise counts elements across rows.
		/// </summary>
		public static void MyCopy<T>(nint source, T[,] destination, int startIndex, long length) where T : struct
		{
			lock (lockobj)
			{
				GCHandle gCHandle = GCHandle.Alloc(destination, GCHandleType.Pinned);
				try
				{
					nint destinationAddress = Marshal.UnsafeAddrOfPinnedArrayElement(destination, startIndex);
					long byteCount = Marshal.SizeOf(typeof(T)) * length;
					CopyMemory(destinationAddress, source, (nuint)byteCount);
				}
				finally
				{
					gCHandle.Free();
				}
			}
		}

		/// <summary>
		/// Sets ctrl_type in the capture parameters. Only modes 0 to 2 pass the guard; a value such
		/// as 3 returns INPUT_PARAMETER_ERROR without touching the device. For mode 1, ctrl_type
		/// becomes (CtrlTypeEnum)1, the struct is written back, and lvm_set_param applies
		/// LVM_CAPTURE_PARAM.
		/// </summary>
		public int SetCaptureControlMode(int mode)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else if (mode < 0 || mode > 2)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					// capture_param is a pointer inside the device struct. Copying the whole
					// struct and changing one field keeps every other capture setting unchanged
					// when it is written back.
					lvm_capture_param_t lvm_capture_param_t = (lvm_capture_param_t)Marshal.PtrToStructure(lvm_dev_t.capture_param, typeof(lvm_capture_param_t));
					lvm_capture_param_t.ctrl_type = (CtrlTypeEnum)mode;
					// The managed copy is detached from native memory, so writing it back is the
					// only way the change reaches the device struct before lvm_set_param runs.
					// fDeleteOld frees any sub-allocations owned by the old contents before they
					// are overwritten.
					Marshal.StructureToPtr(lvm_capture_param_t, lvm_dev_t.capture_param, fDeleteOld: true);
					result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);
					// The device struct is read again because lvm_set_param writes its status into
					// error_code after the earlier copy was taken.
					lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				// On the exception path, failed makes control fall through to the shared tail.
				// That tail keeps the exception text and returns the SDK_EXCEPTION value instead
				// of result.
				if (!failed)
				{
					AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
					return result;
				}
			}
			// Reached from guard failures and from a caught exception. The check keeps the
			// exception text instead of replacing it with the table description.
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Reads ctrl_type from the copied capture parameters without calling lvm_set_param or any
		/// other native function. mode is written only on success. On success errorCode is not
		/// reassigned, so it keeps whatever the previous call left.
		/// </summary>
		public int GetCaptureControlMode(ref CtrlTypeEnum mode)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_capture_param_t lvm_capture_param_t = (lvm_capture_param_t)Marshal.PtrToStructure(lvm_dev_t.capture_param, typeof(lvm_capture_param_t));
					mode = lvm_capture_param_t.ctrl_type;
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog($"{SN} lvm_get_param(0x{DevHandle.ToInt64():x16}) ctrl_type:{mode}");
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Sets ctrl_mode, a field separate from the ctrl_type written by SetCaptureControlMode,
		/// using the same read, modify, write-back and lvm_set_param sequence. Values above 2 are
		/// rejected before any native memory is touched.
		/// </summary>
		public int SetCtrlMode(uint mode)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else if (mode < 0 || mode > 2)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_capture_param_t lvm_capture_param_t = (lvm_capture_param_t)Marshal.PtrToStructure(lvm_dev_t.capture_param, typeof(lvm_capture_param_t));
					lvm_capture_param_t.ctrl_mode = mode;
					Marshal.StructureToPtr(lvm_capture_param_t, lvm_dev_t.capture_param, fDeleteOld: true);
					result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);
					lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Reads ctrl_mode from the copied capture parameters. As with GetCaptureControlMode,
		/// errorCode is left unchanged on success, and mode is left unchanged on failure.
		/// </summary>
		public int GetCtrlMode(ref uint mode)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_capture_param_t lvm_capture_param_t = (lvm_capture_param_t)Marshal.PtrToStructure(lvm_dev_t.capture_param, typeof(lvm_capture_param_t));
					mode = lvm_capture_param_t.ctrl_mode;
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog($"{SN} lvm_get_param(0x{DevHandle.ToInt64():x16}) ctrl_mode:{mode}");
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Writes lineNumber into trigger_number_per_ctrl and applies the capture parameters. Only
		/// the handle is checked, not isConnected, so the call goes ahead whenever a handle exists.
		/// No range is checked on lineNumber.
		/// </summary>
		public int SetCaptureLineNumber(uint lineNumber)
		{
			int result = 0;
			if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_capture_param_t lvm_capture_param_t = (lvm_capture_param_t)Marshal.PtrToStructure(lvm_dev_t.capture_param, typeof(lvm_capture_param_t));
					lvm_capture_param_t.trigger_number_per_ctrl = lineNumber;
					Marshal.StructureToPtr(lvm_capture_param_t, lvm_dev_t.capture_param, fDeleteOld: true);
					result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);
					lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Returns trigger_number_per_ctrl from the copied capture parameters. Like the setter, it
		/// checks only the handle.
		/// </summary>
		public int GetCaptureLineNumber(ref uint lineNumber)
		{
			int result = 0;
			if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_capture_param_t lvm_capture_param_t = (lvm_capture_param_t)Marshal.PtrToStructure(lvm_dev_t.capture_param, typeof(lvm_capture_param_t));
					lineNumber = lvm_capture_param_t.trigger_number_per_ctrl;
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog($"{SN} lvm_get_param(0x{DevHandle.ToInt64():x16}) trigger_number_per_ctrl:{lineNumber}");
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Guards run in this order: connection, handle, no running task (CurrentTask must be 0,
		/// otherwise SDK_DEV_IN_TASK), topLine below bottomLine, then a minimum span. A valid range
		/// is stored as top_edge and bottom_edge in the config parameters and applied with
		/// LVM_CONFIG_PARAM.
		/// </summary>
		public int SetCaptureLineRange(int topLine, int bottomLine)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else if (CurrentTask != 0)
			{
				errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
			}
			else if (topLine >= bottomLine)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				// The minimum span is 30 lines, or 3 for LVM_DEV_1800. For example, top 100 and
				// bottom 120 give a span of 20, which is rejected on the default and accepted on
				// the 1800. A span of exactly 30 passes, because the check fails only when the
				// minimum is greater than the span.
				int minLineSpan = 30;
				if (commonType == DevTypeEnum.LVM_DEV_1800)
				{
					minLineSpan = 3;
				}
				if (minLineSpan > bottomLine - topLine)
				{
					errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
				}
				else
				{
					bool failed = false;
					try
					{
						lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
						lvm_config_param_t lvm_config_param_t = (lvm_config_param_t)Marshal.PtrToStructure(lvm_dev_t.config_param, typeof(lvm_config_param_t));
						lvm_config_param_t.top_edge = topLine;
						lvm_config_param_t.bottom_edge = bottomLine;
						Marshal.StructureToPtr(lvm_config_param_t, lvm_dev_t.config_param, fDeleteOld: true);
						result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
						lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
						errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
						errorMsg = FindErrorDescribe(errorCode);
					}
					catch (Exception ex)
					{
						errorCode = ErrorCodeEnum.SDK_EXCEPTION;
						errorMsg = ex.ToString();
						failed = true;
					}
					if (!failed)
					{
						AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
						return result;
					}
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Reads top_edge and bottom_edge from the copied config parameters. Both ref values are
		/// set only on success, so on a guard failure or exception they keep the caller's values.
		/// </summary>
		public int GetCaptureLineRange(ref int topLine, ref int bottomLine)
		{
			int result = 0;
			if (!isConnected)
			{
				errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
			}
			else if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_config_param_t lvm_config_param_t = (lvm_config_param_t)Marshal.PtrToStructure(lvm_dev_t.config_param, typeof(lvm_config_param_t));
					topLine = lvm_config_param_t.top_edge;
					bottomLine = lvm_config_param_t.bottom_edge;
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog($"{SN} lvm_get_param(0x{DevHandle.ToInt64():x16}) top_edge:{topLine} bottom_edge:{bottomLine}");
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Writes gain into gain_k of the config parameters and applies LVM_CONFIG_PARAM. Only the
		/// handle is checked, and any float value, including negative numbers or NaN, is passed on
		/// as given.
		/// </summary>
		public int SetLaserGain(float gain)
		{
			int result = 0;
			if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_config_param_t lvm_config_param_t = (lvm_config_param_t)Marshal.PtrToStructure(lvm_dev_t.config_param, typeof(lvm_config_param_t));
					lvm_config_param_t.gain_k = gain;
					Marshal.StructureToPtr(lvm_config_param_t, lvm_dev_t.config_param, fDeleteOld: true);
					result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
					lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					errorCode = (ErrorCodeEnum)lvm_dev_t.error_code;
					errorMsg = FindErrorDescribe(errorCode);
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}

		/// <summary>
		/// Reads gain_k from the copied config parameters without a native call. gain is set only
		/// on success, and errorCode keeps its previous value when the read succeeds.
		/// </summary>
		public int GetLaserGain(ref float gain)
		{
			int result = 0;
			if (DevHandle == IntPtr.Zero)
			{
				errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
			}
			else
			{
				bool failed = false;
				try
				{
					lvm_dev_t lvm_dev_t = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
					lvm_config_param_t lvm_config_param_t = (lvm_config_param_t)Marshal.PtrToStructure(lvm_dev_t.config_param, typeof(lvm_config_param_t));
					gain = lvm_config_param_t.gain_k;
				}
				catch (Exception ex)
				{
					errorCode = ErrorCodeEnum.SDK_EXCEPTION;
					errorMsg = ex.ToString();
					failed = true;
				}
				if (!failed)
				{
					AddLog($"{SN} lvm_get_param(0x{DevHandle.ToInt64():x16}) gain:{gain}");
					return result;
				}
			}
			if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
			{
				errorMsg = FindErrorDescribe(errorCode);
			}
			AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
			return (int)errorCode;
		}
	}
}
