/*
 * Wraps a native device library for one sensor connection: it reads and writes device parameters
 * through the unmanaged device structure at DevHandle and converts raw 16-bit frame data into
 * managed 16-bit or 8-bit arrays. Each public method records its outcome in the shared errorCode
 * and errorMsg fields, and most also write a line through AddLog tagged with SN. The parameter
 * setters copy the config block out of unmanaged memory, change one field, write it back and then
 * ask the native side to apply it. The state getters copy the device's state block on each call,
 * so every value is a fresh snapshot. The conversion methods copy data with MyCopy while holding
 * lockdata.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        /// <summary>
        /// 获取参数对应的值，有返回值
        /// 文档接口
        /// </summary>
        /// <param name="strKey">f代码的字符串</param>
        /// <param name="ptrValue">获取的f代码对应的结构体指针</param>
        /// <returns>
        /// 返回值：0，成功；非0，失败；
        /// </returns>
        public int GetParamVoidValue(string strKey, ref IntPtr ptrValue)
        {
            // Holds the native return value; it is returned only on the path where the native call
            // and the read-back finish without an exception.
            int result = 0;
            // Guards are checked in order: not connected is reported before a zero handle. Either
            // way the native call is skipped and the method goes to the shared tail below.
            if (isConnected == false)
            {
                // No native call is made here; errorMsg is filled in by the tail from this code.
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                bool hasException = false;
                try
                {
                    // The strKey string and the current ptrValue are handed to the native getter.
                    // What it writes, and where, is up to that function.
                    result = QuatanoSensorNet.lvm_get_param_void_value(DevHandle, strKey, ptrValue);
                    // The device structure is copied again after the call so that error_code
                    // reflects what the native call just set, not a stale value.
                    lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // The native error_code is stored as the instance's error state, even when the
                    // native return value differs from it.
                    errorCode = (ErrorCodeEnum)lvm_Dev.error_code;
                    errorMsg = this.FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    // Any managed exception, including one from marshalling, is mapped to
                    // SDK_EXCEPTION, and the exception text becomes the message.
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    hasException = true;
                }
                // On the normal path the method logs and returns the native function's own return
                // value, so callers get that value rather than (int)errorCode.
                if (!hasException)
                {
                    AddLog(string.Format("{0} lvm_get_param_float_value(0x{3:x16} {4} 0x{5:x16}) error_code:{1} error_msg:{2}",
                                              this.SN, this.errorCode, this.errorMsg, ((IntPtr)this.DevHandle).ToInt64(), strKey, ptrValue.ToInt64()));
                    return result;
                }
            }

            // In the shared tail the exception text is kept for SDK_EXCEPTION, and every other
            // code gets its standard description.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                this.errorMsg = this.FindErrorDescribe(errorCode);

            AddLog(string.Format("{0} lvm_get_param_float_value(0x{1:x16}) error_code:{2} error_msg:{3}",
                                      this.SN, ((IntPtr)this.DevHandle).ToInt64(), this.errorCode, this.errorMsg));

            // On the guard and exception paths the error code itself is returned. For example, a
            // disconnected device returns (int)DEV_NOT_LINK_ERROR.
            return (int)errorCode;
        }

        /// <summary>
        /// 将图像帧数据转换成16bit的图像数据
        /// </summary>
        /// <param name="imageFrame">图像帧数据</param>
        /// <param name="array">16bit的图像数据</param>
        /// <param name="isIntensity">true,强度图（12bit）；false，灰度图（16bit）</param>
        /// <returns>成功返回值：0；失败返回值：非0</returns>
        public int ConvertFrameTo16BitArray(lvm_image_t imageFrame, ref UInt16[] array, Boolean isIntensity = true)
        {
            try
            {
                // Holding lockdata keeps the copy and the in-place scaling from overlapping with
                // other conversions on this instance that take the same lock.
                lock (lockdata)
                {
                    // The destination must hold at least width*height elements. For example, a
                    // 640×480 frame needs 307200. When it is too small the method returns -1
                    // without touching errorCode or errorMsg, and the array is not modified.
                    if (array.Length < imageFrame.head.width * imageFrame.head.height)
                    {
                        return -1;
                    }

                    int height = (int)imageFrame.head.height;
                    int width = (int)imageFrame.head.width;

                    // Copies width*height elements, so only the frame's pixels are copied; any
                    // extra elements of an oversized array are left as they were.
                    MyCopy(imageFrame.data, array, 0, height * width);

                    // When isIntensity is false, each value is shifted left by 6 bits, which
                    // multiplies it by 64 so that a 10-bit range fills 16 bits. The shift is done
                    // in place on the caller's array.
                    if (!isIntensity)
                    {
                        for (int i = 0; i < height * width; i++)
                        {
                            // The cast to ushort drops any bits above bit 15. A value of 1023
                            // becomes 65472, while 1024 would become 0 after the shift.
                            array[i] = (ushort)(array[i] << 6);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the lock, such as a failed copy, are turned into
                // SDK_EXCEPTION, logged and returned as the method's result.
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} ConvertFrameTo16BitArray() error_code:{1} error_msg:{2}", this.SN, this.errorCode, this.errorMsg));
                return (int)errorCode;
            }

            // Only a completed conversion resets the shared error state to CORRECT with an empty
            // message.
            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
            return 0;
        }

        /// <summary>
        /// 将RangImage数据转换成16bit的数组
        /// </summary>
        /// <param name="depthmapFrame">RangeImage</param>
        /// <param name="array">16bit的数组</param>
        public int ConvertFrameTo16BitArray(lvm_depth_map_t depthmapFrame, ref UInt16[] array)
        {
            try
            {
                lock (lockdata)
                {
                    // This uses the same size rule as the image overload: fewer than width*height
                    // elements returns -1 and leaves the error state unchanged.
                    if (array.Length < depthmapFrame.head.width * depthmapFrame.head.height)
                    {
                        return -1;
                    }

                    int height = (int)depthmapFrame.head.height;
                    int width = (int)depthmapFrame.head.width;

                    // Depth-map values are copied unchanged. Unlike the image overload, no bit
                    // shift is applied.
                    MyCopy(depthmapFrame.data, array, 0, height * width);
                }
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} ConvertFrameTo16BitArray() error_code:{1} error_msg:{2}", this.SN, this.errorCode, this.errorMsg));
                return (int)errorCode;
            }

            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
            return 0;
        }

        /// <summary>
        /// 将图像帧数据转换成8bit的图像数据
        /// </summary>
        /// <param name="imageFrame">图像帧数据</param>
        /// <param name="array">8bit的图像数据</param>
        /// <param name="isIntensity">true,强度图（12bit）；false，灰度图（16bit）</param>
        /// <returns>成功返回值：0；失败返回值：非0</returns>
        public int ConvertFrameTo8BitArray(lvm_image_t imageFrame, ref byte[] array, Boolean isIntensity = true)
        {
            try
            {
                lock (lockdata)
                {
                    if (array.Length < imageFrame.head.width * imageFrame.head.height)
                    {
                        return -1;
                    }

                    int height = (int)imageFrame.head.height;
                    int width = (int)imageFrame.head.width;

                    // A temporary 16-bit buffer of exactly width*height elements receives the raw
                    // values, so the caller's byte array only ever gets the reduced 8-bit results.
                    UInt16[] array16bit = new UInt16[height * width];

                    MyCopy(imageFrame.data, array16bit, 0, array16bit.Length);

                    if (!isIntensity)
                    {
                        for (int i = 0; i < height * width; i++)
                        {
                            array16bit[i] = (ushort)(array16bit[i] << 6);
                            // Scaling to 8 bits is integer division of (value + 1) by 256. For
                            // example, 4095 gives 16, and 65472 (1023 after the shift) gives
                            // 65473/256 = 255.
                            int gray = (array16bit[i] + 1) / 256;
                            // This clamps the result into byte range. A value of 65535 gives
                            // 65536/256 = 256, which becomes 255 here.
                            if (gray >= 255)
                                gray = 255;
                            // BitConverter.GetBytes(int) yields the int's bytes in machine order,
                            // so on a little-endian machine index 0 is the low byte. After the
                            // clamp, that byte equals gray.
                            array[i] = BitConverter.GetBytes(gray)[0];
                        }
                    }
                    else
                    {
                        // The intensity path uses the same +1, divide-by-256 and clamp steps
                        // without the shift. A 12-bit maximum of 4095 therefore maps only to 16.
                        for (int i = 0; i < height * width; i++)
                        {
                            int gray = (array16bit[i] + 1) / 256;
                            if (gray >= 255)
                                gray = 255;
                            array[i] = BitConverter.GetBytes(gray)[0];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} ConvertFrameTo8BitArray() error_code:{1} error_msg:{2}", this.SN, this.errorCode, this.errorMsg));
                return (int)errorCode;
            }

            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
            return 0;
        }

        /// <summary>
        /// RangeImage数据转换成8bit数据
        /// </summary>
        /// <param name="depthmapFrame">RangeImage</param>
        /// <param name="array">8bit的数组</param>
        public int ConvertFrameTo8BitArray(lvm_depth_map_t depthmapFrame, ref byte[] array)
        {
            try
            {
                lock (lockdata)
                {
                    // This uses the same minimum-size rule as the other frame overloads: a
                    // shortfall returns -1 before anything is copied.
                    if (array.Length < depthmapFrame.head.width * depthmapFrame.head.height)
                    {
                        return -1;
                    }

                    int height = (int)depthmapFrame.head.height;
                    int width = (int)depthmapFrame.head.width;

                    // A temporary buffer sized to the frame's pixel count holds the raw depth
                    // values before they are reduced.
                    UInt16[] array16bit = new UInt16[height * width];

                    MyCopy(depthmapFrame.data, array16bit, 0, array16bit.Length);

                    for (int i = 0; i < height * width; i++)
                    {
                        // Each depth value maps to its low byte of (value + 1) / 256, with no
                        // clamp. For example, 1000 gives 1001/256 = 3, and 511 gives 2.
                        array[i] = BitConverter.GetBytes((array16bit[i] + 1) / 256)[0];
                    }
                }
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} ConvertFrameTo8BitArray() error_code:{1} error_msg:{2}", this.SN, this.errorCode, this.errorMsg));
                return (int)errorCode;
            }

            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
            return 0;
        }

        /// <summary>
        /// 将图像IntPtr的16bit数据转换成8bit的图像数据
        /// </summary>
        /// <param name="sourceData">32bit的IntPtr指针</param>
        /// <param name="desArray">8bit的图像数据数组的指针</param>
        /// <param name="startDesIndex">desArray的起始位置下标</param>
        /// <param name="copyLength">待转换的16bit元素的数量</param>
        /// <param name="startSourceIndex">intPtr的起始偏移量</param>
        public int ConvertIntPtrTo8BitArray(IntPtr sourceData, ref Byte[] desArray, int startDesIndex, int copyLength, int startSourceIndex = 0)
        {
            try
            {
                lock (lockdata)
                {
                    // The temporary buffer is sized to copyLength 16-bit elements. If copyLength
                    // is zero, nothing is copied and the loop does not run.
                    UInt16[] array16bit = new UInt16[copyLength];

                    // Adding an int to an IntPtr offsets it by that many bytes, so
                    // startSourceIndex is a byte offset into the source, not an element index. An
                    // offset of 4 skips two 16-bit values.
                    MyCopy(sourceData + startSourceIndex, array16bit, 0, array16bit.Length);

                    for (int i = 0; i < copyLength; i++)
                    {
                        // Destination slots past the end of desArray are skipped one by one with a
                        // log line each, and the loop keeps going. For example, with Length 100,
                        // startDesIndex 90 and copyLength 20, indices 90–99 are written, 10 lines
                        // are logged, and the method still returns 0.
                        if (i + startDesIndex < desArray.Length)
                        {
                            // This reduction divides by 256 without the +1 used in the frame
                            // overloads. The largest input, 65535, gives 255, so no clamp is
                            // needed; 300 gives 1.
                            desArray[i + startDesIndex] = BitConverter.GetBytes(array16bit[i] / 256)[0];
                        }
                        else
                        {
                            AddLog(string.Format("{0} ConvertIntPtrTo8BitArray(0x{1:x16}) Error copyLength:{2} "
                                                       + "i + startDesIndex:{3}", this.SN, sourceData, copyLength, i + startDesIndex));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} ConvertIntPtrTo8BitArray(0x{1:x16}) error_code:{2} error_msg:{3}",
                                          this.SN, sourceData, this.errorCode, this.errorMsg));
                return (int)errorCode;
            }

            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
            return 0;
        }

        /// <summary>
        /// 将图像IntPtr的16bit数据转换成16bit的图像数据
        /// </summary>
        /// <param name="sourceData">32bit的IntPtr指针</param>
        /// <param name="desArray">16bit的图像数据数组的指针</param>
        /// <param name="startDesIndex">desArray的起始位置下标</param>
        /// <param name="copyLength">待转换的16bit元素的数量</param>
        /// <param name="startSourceIndex">intPtr的起始偏移量</param>
        public int ConvertIntPtrTo16BitArray(IntPtr sourceData, ref UInt16[] desArray, int startDesIndex, int copyLength, int startSourceIndex = 0)
        {
            try
            {
                lock (lockdata)
                {
                    // The copy goes straight into the caller's array at startDesIndex. As with the
                    // 8-bit variant, startSourceIndex moves the source pointer by bytes, and no
                    // size check is made here before MyCopy.
                    MyCopy(sourceData + startSourceIndex, desArray, startDesIndex, copyLength);
                }
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                // Any failure in the pointer copy is mapped to SDK_EXCEPTION and returned. Nothing
                // else in this method sets an error code.
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} ConvertIntPtrTo16BitArray(0x{1:x16}) error_code:{2} error_msg:{3}",
                                          this.SN, sourceData, this.errorCode, this.errorMsg));
                return (int)errorCode;
            }

            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
            return 0;
        }

        /// <summary>
        /// 雷达的链接状态
        /// </summary>
        public int GetStateParamLinkHealth()
        {
            try
            {
                // Unlike the parameter methods, the state getters have no connection or
                // zero-handle guard. Any failure to read the structures surfaces only through the
                // catch below.
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                // state_param inside the device structure points to a separate state block. It is
                // copied anew on every call, so two getters called back to back may see different
                // snapshots.
                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // Success clears the error state before returning the field's value.
                return lvm_dev_State.link_health;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                // On failure the method returns (int)SDK_EXCEPTION in the same int that otherwise
                // carries the state value. Callers can tell the two apart through errorCode.
                return (int)errorCode;
            }
        }

        /// <summary>
        /// 获取
        /// </summary>
        public int GetStateParamLinkspeedWorking()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The field is cast to int because every getter returns int, whatever the field's
                // declared width.
                return (int)lvm_dev_State.linkspeed_hw_working;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        /// <summary>
        /// Reads linkspeed_user_expected from a fresh copy of the state block, following the same
        /// two-step read as the getters above.
        /// </summary>
        public int GetStateParamLinkspeedUser()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // This returns the expected link speed, whereas the getter above returns
                // linkspeed_hw_working. Comparing the two is the caller's job; nothing here
                // compares them.
                return (int)lvm_dev_State.linkspeed_user_expected;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        /// <summary>
        /// 获取雷达红色的状态
        /// </summary>
        public int GetStateParamRedLed()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // red_led is returned without a cast, so its declared type already converts to int
                // implicitly.
                return lvm_dev_State.red_led;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamRedReason()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // red_led_reason comes from the same snapshot layout as red_led, but a separate
                // call copies the state block again, so the LED state and its reason may come from
                // different moments.
                return lvm_dev_State.red_led_reason;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamTask()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // task is returned without a cast, as with link_health and red_led.
                return lvm_dev_State.task;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamStatus()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // status is cast to int on the way out. Its meaning is defined by the native state
                // block, and this method returns it unchanged.
                return (int)lvm_dev_State.status;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamEncoderLocation()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // encoder_loc is returned directly, with no conversion or range check.
                return lvm_dev_State.encoder_loc;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamEncoderPulseCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The encoder pulse counter comes from the native state block and is cast to int.
                // These methods never reset or accumulate it.
                return (int)lvm_dev_State.encoder_pulse_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamTriggerPulseCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The trigger pulse counter follows the same snapshot-and-cast pattern. Each call
                // copies the whole state block just to read this one field.
                return (int)lvm_dev_State.trigger_pulse_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamTriggerDivCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The trigger divider counter is read from the same state block as the trigger
                // pulse counter, but from a separate copy taken by this call.
                return (int)lvm_dev_State.trigger_div_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamArrayPulseCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The array pulse counter is returned as int from a fresh state-block copy.
                return (int)lvm_dev_State.array_pulse_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamArrayDivCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The array divider counter is the counterpart to the array pulse counter above
                // and is read the same way.
                return (int)lvm_dev_State.array_div_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamEffectivePulseCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The effective pulse counter is read from the state block with the same error
                // handling as the other counters.
                return (int)lvm_dev_State.effective_pulse_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamDataFrameCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The data frame counter is taken from the snapshot at call time. Calling the
                // method twice can show it advancing.
                return (int)lvm_dev_State.data_frame_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        /// <summary>
        /// 获取雷达丢失的脉冲计数
        /// </summary>
        public int GetStateParamLostPulseCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The lost pulse counter is cast to int and returned. A nonzero value is passed
                // back unchanged and sets no error code.
                return (int)lvm_dev_State.lost_pulse_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamBufferOverflowCounter()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The buffer overflow counter is also returned as plain data; it has no effect on
                // errorCode.
                return (int)lvm_dev_State.buffer_overflow_counter;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamDIO1Level()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The DIO1 level is returned as an int from the state snapshot.
                return (int)lvm_dev_State.DIO1_level;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamDIO2Level()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));
                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The DIO2 level is read with the same two structure copies as DIO1, but in a
                // separate call.
                return (int)lvm_dev_State.DIO2_level;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamTriggerEnLevel()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // The trigger-enable input level is returned as an int, with the same error path
                // as the other getters.
                return (int)lvm_dev_State.TRIGGER_EN_level;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        public int GetStateParamInLevel()
        {
            try
            {
                lvm_dev_t lvm_Dev = (lvm_dev_t)Marshal.PtrToStructure(this.DevHandle, typeof(lvm_dev_t));

                lvm_dev_state_t lvm_dev_State = (lvm_dev_state_t)Marshal.PtrToStructure(lvm_Dev.state_param, typeof(lvm_dev_state_t));
                errorCode = ErrorCodeEnum.CORRECT;
                errorMsg = "";
                // IN_level is the last state field exposed here; its error handling matches the
                // other getters.
                return (int)lvm_dev_State.IN_level;
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} GetStateParam() Exception:{1}", this.SN, ex.ToString()));
                return (int)errorCode;
            }
        }

        /// <summary>
        /// 设置是否打开HDR数据传输状态。
        /// </summary>
        public int SetPiecewiseHdrEnable(bool value)
        {
            int result = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                bool hasException = false;
                try
                {
                    // This is a read-modify-write of the config block: copy the device structure,
                    // follow config_param, change one field, write the block back, then apply it.
                    // Every other field keeps the value read from memory.
                    lvm_dev_t lvm_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t lvm_Config = (lvm_config_param_t)Marshal.PtrToStructure(lvm_dev.config_param, typeof(lvm_config_param_t));
                    // The bool is stored as a short, with true as 1 and false as 0.
                    lvm_Config.piecewise_hdr_en = value ? (short)1 : (short)0;
                    // The changed block must be written back before lvm_set_param, or the native
                    // side would apply the old value. Passing true releases what the old contents
                    // held before overwriting.
                    Marshal.StructureToPtr(lvm_Config, lvm_dev.config_param, true);
                    // LVM_CONFIG_PARAM selects the config block as the one to apply, so the whole
                    // block is pushed, not only piecewise_hdr_en.
                    result = QuatanoSensorNet.lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    // The device structure is copied again so that the error_code set by
                    // lvm_set_param is the one reported.
                    lvm_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)lvm_dev.error_code;
                    errorMsg = this.FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    hasException = true;
                }
                // Without an exception, the native return value is returned after logging, as in
                // GetParamVoidValue.
                if (!hasException)
                {
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", this.SN,
                                              ((IntPtr)this.DevHandle).ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), this.errorCode, this.errorMsg));
                    return result;
                }
            }

            // Guard failures and exceptions share this tail. Only non-exception codes get their
            // standard description.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                this.errorMsg = this.FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", this.SN,
                                      ((IntPtr)this.DevHandle).ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), this.errorCode, this.errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// 获取是否打开HDR数据传输状态。
        /// </summary>
        public int GetPiecewiseHdrEnable(ref bool value)
        {
            int result = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                bool hasException = false;
                try
                {
                    // The flag is read from the config block in unmanaged memory. No native call
                    // is made, so the value is whatever the block currently holds, for example
                    // after SetPiecewiseHdrEnable.
                    lvm_dev_t lvm_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t lvm_Config = (lvm_config_param_t)Marshal.PtrToStructure(lvm_dev.config_param, typeof(lvm_config_param_t));
                    // Any nonzero value counts as enabled; only 0 gives false.
                    value = lvm_Config.piecewise_hdr_en == 0 ? false : true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    hasException = true;
                }
                // On success the method returns 0 and leaves errorCode and errorMsg as they were
                // before the call.
                if (!hasException)
                {
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) piecewise_hdr_en:{2}", this.SN, ((IntPtr)this.DevHandle).ToInt64(), value));
                    return result;
                }
            }

            // The failure tail matches the setter's: exception text is kept, and other codes are
            // described through FindErrorDescribe.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                this.errorMsg = this.FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", this.SN,
                                      ((IntPtr)this.DevHandle).ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), this.errorCode, this.errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Sets piecewise_hdr_level through the same guard, read-modify-write and apply sequence as
        /// SetPiecewiseHdrEnable, with two extra checks first.
        /// </summary>
        public int SetPiecewiseHdrLevel(int level)
        {
            int result = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (level < 0 || level > 5)
            {
                // The level must be between 0 and 5 inclusive. For example, 6 or -1 gives
                // DEV_PARAM_ERROR, and the config block is not touched.
                errorCode = ErrorCodeEnum.DEV_PARAM_ERROR;
            }
            else if (!(this.CommonType == DevTypeEnum.LVM_DEV_2000))
            {
                // Only LVM_DEV_2000 devices accept a level. Any other CommonType is rejected with
                // the same DEV_PARAM_ERROR as an out-of-range level.
                errorCode = ErrorCodeEnum.DEV_PARAM_ERROR;
            }
            else
            {
                bool hasException = false;
                try
                {
                    lvm_dev_t lvm_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t lvm_Config = (lvm_config_param_t)Marshal.PtrToStructure(lvm_dev.config_param, typeof(lvm_config_param_t));
                    // Only this field changes; the piecewise_hdr_en flag keeps its current value
                    // in the block. Setting a level therefore does not by itself turn HDR on.
                    lvm_Config.piecewise_hdr_level = level;
                    Marshal.StructureToPtr(lvm_Config, lvm_dev.config_param, true);
                    // The updated block is applied with LVM_CONFIG_PARAM, the same call the enable
                    // setter uses.
                    result = QuatanoSensorNet.lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    lvm_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)lvm_dev.error_code;
                    // The error state comes from the device structure copied again after the
                    // apply. The value returned on the next line is still the native function's
                    // own result.
                    errorMsg = this.FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    hasException = true;
                }
                if (!hasException)
                {
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", this.SN,
                                              ((IntPtr)this.DevHandle).ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), this.errorCode, this.errorMsg));
                    return result;
                }
            }

            // Rejected levels and device types reach this tail with DEV_PARAM_ERROR. They are
            // logged and described the same way as connection failures.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                this.errorMsg = this.FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", this.SN,
                                      ((IntPtr)this.DevHandle).ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), this.errorCode, this.errorMsg));
            return (int)errorCode;
        }
    }
}
