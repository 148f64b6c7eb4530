using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace BriveDor
{
    /// <summary>
    /// Native layout of the device-information block. Field order and the fixed array sizes must
    /// match the native definition exactly, because Sequential layout places each field right after
    /// the one before it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_dev_info_t
    {
        /// <summary>
        /// MEMS平台编号
        /// </summary>
        public int  platform_id;
        /// <summary>
        /// From here to d2 each field is 4 bytes, so the first char array begins 36 bytes into the
        /// struct.
        /// </summary>
        public uint laser_setup_time;
        public int  pixel_width;
        public int  pixel_height;
        /// <summary>
        /// 视野宽中
        /// </summary>
        public float w1;
        /// <summary>
        /// 距离近焦平面距离
        /// </summary>
        public float d1;
        /// <summary>
        /// 视野宽远
        /// </summary>
        public float w2;
        /// <summary>
        /// 距离远焦平面距离
        /// </summary>
        public float d2;
        /// <summary>
        /// 电控版本号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] mw_version;
        /// <summary>
        /// 主控固件版本号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] fw_version;
        /// <summary>
        /// 设备名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]        
        public char[] device_name;
        /// <summary>
        /// 设备序列号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] sn;
        /// <summary>
        /// 设备当前IP
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] ip;
        /// <summary>
        /// 设备当前IP掩码
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] mask;
        /// <summary>
        /// 设备当前IP网关
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] gw;
        /// <summary>
        /// 设备设置IP
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] ip_set;
        /// <summary>
        /// 设备设置IP掩码
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] mask_set;
        /// <summary>
        /// 设备设置IP网关
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] gw_set;
        /// <summary>
        /// 设备MAC地址
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public char[] mac;
        /// <summary>
        /// 固件日期
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] date;
    }

    /// <summary>
    /// Live device status. Because LayoutKind.Sequential follows declaration order, no field may be
    /// added, removed or reordered unless the native struct changes the same way.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_dev_state_t {
        /// <summary>
        /// Firmware Version of Device Active
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] version;
        /// <summary>
        /// whether the Ethernet connection is healthy on-this-connection is valid ethernet connection for streaming and control
        /// </summary>
        public int link_health;
        /// <summary>
        /// Required ethernet setting
        /// </summary>
        public uint linkspeed_user_expected;
        /// <summary>
        /// actual ethernet setting
        /// </summary>
        public uint linkspeed_hw_working;
        /// <summary>
        /// Red-Led status 1 on or 0 off
        /// </summary>
        public int red_led;
        /// <summary>
        /// Red-LED condition code for Application reference
        /// </summary>
        public int red_led_reason;
        /// <summary>
        /// task code for Application reference
        /// </summary>
        public int task;
        /// <summary>
        /// status code for Application reference
        /// </summary>
        public int status;
        /// <summary>
        /// privilege level for Application reference
        /// </summary>
        public int para_privilege;
        /// <summary>
        /// encoder direction flag, 1:forward, 0:stop, -1:reverse
        /// </summary>
        public int encoder_loc;
        /// <summary>
        /// encoder pulse counter
        /// </summary>
        public uint encoder_pulse_counter;
        /// <summary>
        /// effective trigger pulse counter
        /// </summary>
        public uint trigger_pulse_counter;
        /// <summary>
        /// trigger div counter
        /// </summary>
        public uint trigger_div_counter;
        /// <summary>
        /// array pulse counter
        /// </summary>
        public uint array_pulse_counter;
        /// <summary>
        /// array div counter
        /// </summary>
        public uint array_div_counter;
        /// <summary>
        /// effective pulse counter
        /// </summary>
        public uint effective_pulse_counter;
        /// <summary>
        /// effective frame counter
        /// </summary>
        public uint data_frame_counter;
        /// <summary>
        /// lost pulse counter
        /// </summary>
        public uint lost_pulse_counter;
        /// <summary>
        /// laser buffer overflow
        /// </summary>
        public uint buffer_overflow_counter;
        /// <summary>
        /// get GPIO1 state
        /// </summary>
        public uint DIO1_level;
        /// <summary>
        /// get GPIO2 state
        /// </summary>
        public uint DIO2_level;
        /// <summary>
        /// get trigger enable state
        /// </summary>
        public uint TRIGGER_EN_level;
        /// <summary>
        /// get input trigger state
        /// </summary>
        public uint IN_level;
        /// <summary>
        /// get A-phase state
        /// </summary>
        public uint A_level;
        /// <summary>
        /// get B-phase state
        /// </summary>
        public uint B_level;
        /// <summary>
        /// get Z-phase state
        /// </summary>
        public uint Z_level;
        /// <summary>
        /// temperature of J28
        /// </summary>
        public float temperature_j28;
        /// <summary>
        /// temperature of J29
        /// </summary>
        public float temperature_j29;
        /// <summary>
        /// temperature of J30
        /// </summary>
        public float temperature_j30;
        /// <summary>
        /// Display HW Reporting Status Gap Time in ms, 0 for never report
        /// </summary>
        public uint hw_report_gap;
        /// <summary>
        /// Expired height map time stamp, 0 for invalid
        /// </summary>
        public uint expired_time;
        /// <summary>
        /// Expired height map datatime, empty if expired_time is invalid
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public char[] expired_datetime;
    }
    /// <summary>
    /// The struct has mixed field sizes (char, short, byte, float), so default alignment inserts
    /// padding. With CharSet.Ansi, enable takes 1 byte followed by 1 pad byte before
    /// valid_min_value. temperature_control_mode takes 1 byte followed by 3 pad bytes before
    /// temperature_high.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_temper_ctrl_t {
        /// <summary>
        /// Temperature control service switch (0: disabled, 1: enabled).
        /// </summary>
        public char enable;

        /// <summary>
        /// Valid minimum temperature values for temperature adaptation, temperature control hardware detects 
        /// the minimum temperature within the valid range.
        /// min_valid_temper <= temperature_j28(j29, j30) <= max_valid_temper
        /// </summary>
        public short valid_min_value;

        /// <summary>
        /// Valid maximum temperature values for temperature adaptation, temperature control hardware detects 
        /// the maximum temperature within the valid range.
        /// </summary>
        public short valid_max_value;

        /// <summary>
        /// Minimum operating temperature
        /// </summary>
        public short work_min_value;

        /// <summary>
        /// Maximum operating temperature, trigger temperature control hardware operation when this 
        /// temperature is exceeded, lower than this temperature will stop working 
        /// </summary>
        public short work_max_value;
        /// <summary>
        /// Temperature control mode (0: close temperature control, 1: open temperature control).
        /// </summary>
        public byte temperature_control_mode;

        /// <summary>
        /// Temperature control high temperature
        /// </summary>
        public float temperature_high;

        /// <summary>
        /// Temperature control low temperature
        /// </summary>
        public float temperature_low;
    }
    /// <summary>
    /// Each array holds one slot per entry of MfioEnum: IO_DIO1, IO_DIO2, IO_OUT, IO_OUT2. That is
    /// why SizeConst is 4, equal to IO_NUM.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_io_ctrl_t {
        /// <summary>
        /// io function enum
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]    
        public MfioFuncEnum[] function;
        /// <summary>
        /// output termination enum
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]     
        public int[] termination;
        /// <summary>
        /// output signal level
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]     
        public int[] gp_out_value;
        /// <summary>
        /// read input signal level
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]         
        public int[] gp_in_value;
        /// <summary>
        /// encoder resolution
        /// </summary>
        public double encoder_resolution;
        /// <summary>
        /// single phase encoder mode or double phase encoder mode
        /// </summary>
        public EncoderModeEnum encoder_mode;
        /// <summary>
        /// A and B phase inverse or not
        /// </summary>
        public int encoder_ab_inverse;
        /// <summary>
        /// A and B phase reverse or not
        /// </summary>
        public int encoder_ab_reverse;
        /// <summary>
        /// valid Z-phase signal or not
        /// </summary>
        public int encoder_z_enable;
        /// <summary>
        /// A and Z phase swap or not
        /// </summary>
        public int encoder_z_swap;
        /// <summary>
        /// encoder type
        /// </summary>
        public EncoderTypeEnum encoder_type;
    }

    /// <summary>
    /// The enum values are 0 to 3 in declaration order and are passed to the native side as ints.
    /// Inserting a member would shift every value after it.
    /// </summary>
    public enum MfioFuncEnum
    {
        /// <summary>
        /// Pure GP input
        /// </summary>
        IO_FUNC_INPUT,
        /// <summary>
        /// GP output
        /// </summary>
        IO_FUNC_GP_OUT,
        /// <summary>
        /// Trigger input
        /// </summary>
        IO_FUNC_TRIGGER,
        /// <summary>
        /// Trigger out
        /// </summary>
        IO_FUNC_EXPOSURE
    };
    /// <summary>
    /// IO_NUM is the count of the members above it, here 4. It is used as the array length, not as
    /// a real port.
    /// </summary>
    public enum MfioEnum
    {
        IO_DIO1,
        IO_DIO2,
        IO_OUT,
        IO_OUT2,
        IO_NUM
    };

    /// <summary>
    /// data is native memory described by head. Its layout depends on the configured image format,
    /// and it stays valid only for as long as the native side keeps the buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_image_t
    {
        public lvm_frame_head_t head;
        public IntPtr data;
    }
    /// <summary>
    /// A depth-map frame. param, data and intensity_img point into native memory and are not copied
    /// by marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_depth_map_t
    {
        public lvm_frame_head_t head;
        /// <summary>
        /// x ： mm
        /// </summary>
        public int x_offset;
        /// <summary>
        /// y ： mm
        /// </summary>
        public ulong y_offset;
        /// <summary>
        /// Presumably the depth-map parameters used to scale data. The type is not declared here,
        /// so it is left as a raw pointer.
        /// </summary>
        public IntPtr param;
        public IntPtr data;
        public IntPtr intensity_img;
    }

    /// <summary>
    /// One 3D point of 16 bytes: an int followed by three floats with no padding. An array of these
    /// can be read with a 16-byte stride.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_point_t
    {
        /// <summary>
        /// distinguish point type
        /// </summary>
        public int reserved;
        /// <summary>
        /// (mm)
        /// </summary>
        public Single x;
        /// <summary>
        /// (mm)
        /// </summary>
        public Single y;
        /// <summary>
        /// (mm)
        /// </summary>
        public Single z;
    }
    /// <summary>
    /// A point-cloud frame. p points to head.width × head.height lvm_point_t entries in native
    /// memory. dm and intensity_img are also native pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_point_cloud_t {
        public lvm_frame_head_t head;
        public IntPtr p;
        public IntPtr dm;
        public IntPtr intensity_img;
    }
    /// <summary>
    /// The three pointers refer to native per-column arrays whose length is not carried in this
    /// struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_laser_line_t
    {
        public IntPtr position_x;
        public IntPtr position_y;
        public IntPtr color;
        public Single score;
        public int position_valid;
    }
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_cam_section_data_t
    {
        public IntPtr depth_map_data;
        public IntPtr intensity_map_data;
    }
    /// <summary>
    /// Thirty low and high ushort bounds per entry. Each entry is 120 bytes: 30 × 2 bytes for low
    /// plus 30 × 2 bytes for high.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct config_roi_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U2)]
        public UInt16[] low;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U2)]
        public UInt16[] high;
    };
    /// <summary>
    /// Four ints, 16 bytes in total, laid out in declaration order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_laser_param_t {
        public int laser_enable;
        public int array_enable;
        public int laser_power;
        public int laser_line_select;
    }
    /// <summary>
    /// The device handle owned by the native library. The IntPtr members point to native-owned
    /// parameter blocks, and this code never frees them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_dev_t 
    {
        /// <summary>
        /// connect ip
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] connect_ip;
        /// <summary>
        /// The 16 Ansi chars of connect_ip take 16 bytes, so this int falls at offset 16 with no
        /// padding.
        /// </summary>
        public int connect_dev_type;
        public IntPtr dev_info; // device information
        /// <summary>
        /// device state
        /// </summary>
        public IntPtr state_param;
        /// <summary>
        /// Each of these pointers matches one of the ParamTypeEnum blocks of the same name.
        /// </summary>
        public IntPtr temper_ctrl;
        public IntPtr config_param;
        public IntPtr depth_map_param;
        public IntPtr calib_param;
        public IntPtr laser_param;
        public IntPtr capture_param;
        public IntPtr io_ctrl_param;
        /// <summary>
        /// Five scene records embedded inline. Each record is 12 bytes of ints plus 64 + 128 chars,
        /// 204 bytes in all, so the array adds 1020 bytes before error_code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        private lvm_scene_param_t[] scene_param; // 场景综合参数
        
        /// <summary>
        /// save err message, 0-normal, 1-on-process command is error, 
        /// 2-on-wait reply,time out
        /// </summary>
        public int error_code;
        /// <summary>
        /// Callback delegates embedded in a struct are marshalled as function pointers. Any
        /// delegate stored here must stay referenced on the managed side while native code can call
        /// it, or it may be collected.
        /// </summary>
        public lvm_event_cb_t event_cb;
        public lvm_frame_cb_t frame_cb;
        public IntPtr hw; // lvm_usb_hw_t or lvm_eth_hw_t 
        public IntPtr context; // lvm_context_t
        public IntPtr reserved;
        public IntPtr other_reserved;
        public IntPtr buffer;
    }

    /// <summary>
    /// The short piecewise_hdr_en is followed by 2 pad bytes so that piecewise_hdr_level starts on
    /// a 4-byte boundary. The double filter_sigmah is aligned to 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_config_param_t {
        /// <summary>
        /// The name "expsure" is kept as written. Only field order and type matter for marshalling.
        /// </summary>
        public int expsure_time;
        public Single gain_k;
        public int gain_offset;
        public int gain_pga;
        public int vramp;
        public int hdr_mode;
        public int expsure_time_hdr1;
        public int expsure_time_hdr2;
        public Int16 piecewise_hdr_en;
        public int piecewise_hdr_level;
        public int filter_enable;
        public Double filter_sigmah;
        public Double filter_sigmav;
        public Single null_filler_x;
        public Single null_filler_y;
        public Single median_x;
        public Single median_y;
        public Single average_x;
        public Single average_y;
        public int top_edge;
        public int bottom_edge;
        public int cut_thresh;
        public int reflect_level;
        /// <summary>
        /// There are seven coefficients, so SizeConst must stay 7 to keep every later field at the
        /// right offset.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7, ArraySubType = UnmanagedType.I4)]
        public int[] detect_coefficient;
        public int roi_enable;
        /// <summary>
        /// 15 ROI entries × 120 bytes each = 1800 bytes, embedded inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15, ArraySubType = UnmanagedType.Struct)]
        public config_roi_t[] roi_table;
        /// <summary>
        /// the depth map y index corresponding to 45 trigger, if the index difference with the calibration parameters exceeds 5, the table needs to be recalibrated
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 45, ArraySubType = UnmanagedType.U4)]
        public uint[] roi_index;
        /// <summary>
        /// The int that follows the 45 uints: 45 × 4 = 180 bytes after the start of roi_index.
        /// </summary>
        public int static_roi_index;
    }

    /// <summary>
    /// dir has 3 values, world_rotation has 9 (a 3×3 matrix), and world_translation has 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_calib_param_t {
        /// <summary>
        /// The SizeConst values 3, 9 and 3 fix the byte layout: 24, 72 and 24 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public double[] dir;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public double[] world_rotation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public double[] world_translation;
        /// <summary>
        /// Holds 32 Ansi chars. The text is null-padded when it is shorter than 32.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] calib_time; // datetime format
    }

    /// <summary>
    /// ByValTStr copies at most SizeConst − 1 characters plus a terminator. scene_name therefore
    /// holds up to 63 chars and scene_describe up to 127.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_scene_param_t {
        /// <summary>
        /// 当前场景是否已存储有效
        /// </summary>
        public int enable;
        /// <summary>
        /// 场景码索引
        /// </summary>
        public int pos;
        /// <summary>
        /// 场景码 1~15 ，0是保留定义
        /// </summary>
        public int scene_flag;
        /// <summary>
        /// 场景名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string scene_name;
        /// <summary>
        /// 场景说明
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string scene_describe;
    }

    /// <summary>
    /// The two enum fields marshal as 4-byte ints whose values follow declaration order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_capture_param_t {
        public BufTypeEnum capture_data_type;
        public CtrlTypeEnum ctrl_type;
        /// <summary>
        /// 编码器起始位置，
        /// </summary>
        public int encoder_trigger_in_start;
        /// <summary>
        /// 编码器终止位置
        /// </summary>
        public int encoder_trigger_in_end;
        /// <summary>
        /// 作用于 trigger_out and laser_out
        /// </summary>
        public uint ctrl_delay;
        /// <summary>
        /// From here the uint and float fields line up as 4-byte slots, so no padding appears
        /// before encoder_block_range.
        /// </summary>
        public uint ctrl_delay_number;
        public uint ctrl_mode;
        public uint trigger_number_per_ctrl;
        /// <summary>
        /// deshaking time(microsecond), 
        /// Factory Parameters, don't set
        /// </summary>
        public uint debounce_time;
        /// <summary>
        /// Shares TriggerTypeEnum with trigger_output_type, so both fields marshal as the same
        /// 0-to-6 ints.
        /// </summary>
        public TriggerTypeEnum trigger_input_type;
        public float time_trigger_freq;
        /// <summary>
        /// 输入uin32,取值uint8,
        /// </summary>
        public uint div_ratio;
        /// <summary>
        /// 输入uin32,取值uint8,
        /// </summary>
        public uint div_phase;
        /// <summary>
        /// Uses the same enum as trigger_input_type.
        /// </summary>
        public TriggerTypeEnum trigger_output_type;
        /// <summary>
        /// pulse width of trigger out put, 
        /// Factory Parameters, don't set
        /// </summary>
        public uint pulse_width;
        /// <summary>
        /// 输入uin32,取值uint8
        /// </summary>
        public uint output_div_ratio;
        /// <summary>
        /// 编码器区段大小是否超过编码器最大值限制
        /// </summary>
        private int block_total_enable;
        /// <summary>
        /// encoder trigger block range
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public lvm_encoder_block_range_t[] encoder_block_range;
    }
    /// <summary>
    /// 12 bytes per entry. The 32 entries in lvm_capture_param_t take 384 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_encoder_block_range_t {
        /// <summary>
        /// Set 0 disable encoder block, now must set 0
        /// </summary>
        public int block_enable;
        /// <summary>
        /// range of start point
        /// </summary>
        public uint block_range_start;
        /// <summary>
        /// range of end point
        /// </summary>
        public uint block_range_end;
    }
    /// <summary>
    /// Fields are ints and floats, 4 bytes each, 28 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_profile_param_t {
        public int profile_enable;
        /// <summary>
        /// 0- Normal, 1-Should Flip X
        /// </summary>
        public int x_flip;
        /// <summary>
        /// 0- Normal, 1-Should Flip Z
        /// </summary>
        public int z_flip;
        /// <summary>
        /// Factory Factor, DO NOT SET
        /// </summary>
        public Single x_offset;
        /// <summary>
        /// Factory Factor, DO NOT SET
        /// </summary>
        public Single z_offset;
        /// <summary>
        /// height_correction_scale and z_new_offset are not described here. They are kept only for
        /// layout.
        /// </summary>
        public Single height_correction_scale;
        public Single z_new_offset;
    }
    /// <summary>
    /// The two ints plus three floats take 20 bytes. Four bytes of padding follow so that z_scale
    /// lands on an 8-byte boundary at offset 24.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_depth_map_param_t
    {
        /// <summary>
        /// Declared private so it is still marshalled but cannot be set from outside the struct.
        /// </summary>
        private int data_format;
        public int interpolation_len_max;
        public Single x_min;
        public Single x_max;
        public Single z_min;
        public Double z_scale;
        public Double x_scale;
        public Double y_scale;
    }

    /// <summary>
    /// Internal: HDR parameters passed only within this assembly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    internal struct lvm_hdr_params_t
    {
        /// <summary>
        /// With CharSet.Ansi each char is 1 byte. The two are followed by 2 pad bytes before
        /// k_value.
        /// </summary>
        public char hdr_enable;
        public char hdr_level;
        public UInt32 k_value;
        /// <summary>
        /// The unit is nanoseconds, so 1 ms is stored as 1000000.
        /// </summary>
        public UInt32 hdr_exposure_time;       // single, depth frame real exposure time. nanosecond (ns)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
        public int[] reserve;
    };


    /// <summary>
    /// A 36-byte header made of nine 4-byte fields. It begins every image, depth-map and
    /// point-cloud struct, so changing it shifts all of them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_frame_head_t
    {
        /// <summary>
        /// device number or noiseless number
        /// </summary>
        public int fid;
        /// <summary>
        /// distortion frame id, 
        /// </summary>
        public int sid;
        /// <summary>
        /// hardware generate timestamp(microsecond)
        /// </summary>
        public uint time_stamp;
        /// <summary>
        /// valid pixel or point number of single line data
        /// </summary>
        public uint width;
        /// <summary>
        /// lines number of this image
        /// </summary>
        public uint height;
        /// <summary>
        /// lost lines count of SOF to EOF
        /// </summary>
        public uint lost_lines;
        /// <summary>
        /// the minimum interval time of the last two encode point
        /// </summary>
        public uint trigger_min_interval;
        /// <summary>
        /// the maximum interval time of the last two encode point
        /// </summary>
        public uint trigger_max_interval;
        /// <summary>
        /// frame flags FRAME_SOF, FRAME_EOF, FRAME_SIZE_OVERFLOW,...
        /// </summary>
        public uint flags;
    }

    /// <summary>
    /// ByValTStr for enable occupies 16 Ansi bytes, with at most 15 usable characters. The 16 ints
    /// of reserve follow.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_encoder_ctrl_config_t {
        /// <summary>
        /// Encoder trigger area start [16]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
        public int[] start;

        /// <summary>
        /// Encoder trigger area end [16]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
        public int[] stop;
        /// <summary>
        /// Zone enable bit - max 32 segments [16] (1: enable 0: disable)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string enable;
        /// <summary>
        /// [16]
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
        public int[] reserve;
    }

    /// <summary>
    /// A buffer descriptor filled by the native side. type has no access modifier, so it is
    /// private, but it is still marshalled in its slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_buf_t
    {
        /// <summary>
        /// Points to the owning lvm_dev_t and is not owned by this struct.
        /// </summary>
        public IntPtr dev; // lvm_dev_t
        /// <summary>
        /// point cloud or depth map
        /// </summary>
        BufTypeEnum type;
        /// <summary>
        /// total frame number of count 
        /// </summary>
        public uint frame_num;
        /// <summary>
        /// single frame total size, the length of the actual data
        /// </summary>
        public ulong frame_size;
        /// <summary>
        /// the frame head size in bytes, this head must be aligned to 4Bytes
        /// </summary>
        public uint head_size;
        /// <summary>
        /// 4 bytes aligned actual transferred bytes of single line
        /// </summary>
        public uint line_size;
        /// <summary>
        /// valid pixel or point number of single line data
        /// </summary>
        public uint width;
        /// <summary>
        /// lines number of this image
        /// </summary>
        public uint height;
        /// <summary>
        /// current frame number, begin with 0
        /// </summary>
        public uint fid_latest;
        /// <summary>
        /// current frame lines total lost count
        /// </summary>
        public uint frame_lost_acc;
        /// <summary>
        /// frame_size is a ulong, so 4 bytes of padding come before head_size only if that is
        /// needed to reach an 8-byte boundary. reserved and data are pointer-sized and differ
        /// between 32-bit and 64-bit processes.
        /// </summary>
        public IntPtr reserved; // buffer_info_t
        /// <summary>
        /// lvm_depth_map_t* | lvm_point_cloud_t*
        /// </summary>
        public IntPtr data;
    }

    /// <summary>
    /// Frame callback called by native code with Cdecl. lines is the line count in this call. The
    /// return value goes back to the driver as an int.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    
    [return: MarshalAs(UnmanagedType.I4)]
    public delegate int lvm_frame_cb_t(IntPtr dev,
                                           IntPtr frame, IntPtr data,
                                           [MarshalAs(UnmanagedType.I4)] int lines);
    /// <summary>
    /// The log text is marshalled as an ANSI string. Native code must not retain the pointer after
    /// the call returns.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void lvm_event_cb_t(IntPtr dev, EventTypeEnum type, int code, [MarshalAs(UnmanagedType.LPStr)] string log_info);
    /// <summary>
    /// info is passed by value with default string marshalling for its three members.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I4)]
    public delegate int lvm_device_change_cb_t(DeviceChangesEnum changes, lvm_cam_info_t info);
    
    /// <summary>
    /// Progress callback. status follows the UpgradeStatusEnum order, from 0 for UNRUN to 10 for
    /// FAILED.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void lvm_query_upgrade_progress_cb_t(IntPtr dev, UpgradeStatusEnum status, int progress);

    /// <summary>
    /// With no MarshalAs, each string field is marshalled as a pointer to an ANSI string, not as an
    /// inline buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_cam_info_t
    {
        public string ip;
        public string model;
        public string sn;
    }
    /// <summary>
    /// Inline ANSI buffers. Each string is cut to SizeConst − 1 characters, for example 15 for ip.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("Microsoft.Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public struct lvm_metadata_t
    {
        /// <summary>
        /// ip is 16 bytes, enough for a dotted IPv4 text address plus its terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string      ip;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string      model;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string      sn;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string      time; // The sending time of the metadata
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string      fw_version;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string      sw_version;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string      sdk_version;
        /// <summary>
        /// After 16 + 32 + 16 + 100 + 3 × 256 = 932 bytes of strings, the int fields begin at a
        /// 4-byte boundary.
        /// </summary>
        public int         exposure_time;
        public int         gain;
        public int         gain_offset;
        public int         laser_power;
        public int         laser_intensity_thresh;
        public int         filter_enable_status;
        /// <summary>
        /// Sits after seven ints at offset 960, which is already a multiple of 8, so no padding is
        /// added.
        /// </summary>
        public Double      filter_sigmah;
        public Double      filter_sigmav;
        public int         trigger_src;
        public int         points_of_line;
        public int         grab_lines;
        public Double      x_scale; // step 
        public Double      y_scale;
        public Double      z_scale;
        public Double      x_offset; // offset
        public Double      y_offset;
        public Double      z_offset;
        public Single      x_min;
        public Single      x_max;
        public int         interpolation_len_max;
        public int         top_edge;
        public int         bot_edge;
        public int         fps;
        public int         fid;
        public int         sid;
        public uint        time_stamp;
        public uint        lost_lines;
        public uint        trigger_min_interval;
        public uint        trigger_max_interval;
        public uint        flags;
        public Single      temperature_j28;
        public Single      temperature_j29;
        public Single      temperature_j30;
    }
    // EncoderModeEnum, EncoderTypeEnum, CtrlTypeEnum, BufTypeEnum, DeviceChangesEnum and EventTypeEnum
    // repeat the enums in QuatanoLVMCommon.cs (the copy whose values match the SDK), which are built.
#if false
    /// <summary>
    /// 0 means single-phase and 1 means double-phase, matching the int values the native side
    /// reads.
    /// </summary>
    public enum EncoderModeEnum
    {
        IO_SINGLE_PHASE,
        IO_DOUBLE_PHASE
    }
    /// <summary>
    /// The trailing comma is allowed. The values are 0 and 1.
    /// </summary>
    public enum EncoderTypeEnum
    {
        ENCODER_INPUT_TYPE1,
        ENCODER_INPUT_TYPE2,

    }
#endif

    /// <summary>
    /// Bit flags: one value can combine several of them, for example 3 = SOF|EOF for a frame that
    /// begins and ends in one callback. Test them with a bitwise AND.
    /// </summary>
    public enum FrameFlagEnum
    {
        FRAME_DEFAULT_FLAG = 0,
        FRAME_SOF = 1,
        FRAME_EOF = 2,
        FRAME_SIZE_OVERFLOW = 4,
        FRAME_MEMORY_OVERFLOW = 8,
        FRAME_OVERTIME = 16
    };

    /// <summary>
    /// data ready mode
    /// </summary>
    public enum GrabModeEnum
    {
        /// <summary>
        /// image
        /// </summary>
        IMAGE,
        /// <summary>
        /// point cloud data
        /// </summary>
       POINT_CLOUD,
        /// <summary>
        /// The third mode, value 2. A depth-map grab also includes the intensity image.
        /// </summary>
        DEPTH_MAP //depth map and depth image
    }
    /// <summary>
    /// data copy mode
    /// </summary>
    public enum GrabDataModeEnum
    {
        /// <summary>
        /// syncronous mode, need call stop_grabber when use sync mode
        /// data ready propmt before data copy to user space by callback function
        /// </summary>
        GRAB_SYNC,
        /// <summary>
        /// asyncronous mode
        /// data prompt until data copy done by callback function
        /// </summary>
        GRAB_ASYNC
    }
    /// <summary>
    /// Values 0 to 3 in declaration order: 16-bit and 8-bit, each in plain and RGB forms.
    /// </summary>
    public enum ImageFormatEnum
    {
        LVM_IMAGE_FORMAT_16BIT_USHORT,
        LVM_IMAGE_FORMAT_16BITRGB_USHORT,
        LVM_IMAGE_FORMAT_8BIT_UCHAR,
        LVM_IMAGE_FORMAT_8BITRGB_UCHAR
    // EncoderModeEnum, EncoderTypeEnum, CtrlTypeEnum, BufTypeEnum, DeviceChangesEnum and EventTypeEnum
    // repeat the enums in QuatanoLVMCommon.cs (the copy whose values match the SDK), which are built.
#if false
    }
    /// <summary>
    /// distinguish laser trigger modes
    /// </summary>
    public enum CtrlTypeEnum
    {
        /// <summary>
        /// timer trigger
        /// </summary>
        LVM_CTRL_TIMER,
        /// <summary>
        /// transpart scan
        /// </summary>
        LVM_CTRL_SCAN,
        /// <summary>
        /// camera exposure mode trigger
        /// </summary>
        LVM_CTRL_CAMERA_EPX
#endif
    }
    /// <summary>
    /// distinguish preset argument type
    /// </summary>
    public enum ParamTypeEnum
    {
        /// <summary>
        /// device base information struct
        /// </summary>
        LVM_DEV_INFO_PARAM,
        /// <summary>
        /// config frame information, aoto gain, setup more width, dark less width
        /// </summary>
        LVM_CONFIG_PARAM,
        /// <summary>
        /// depth map conversion datatype and up/down bounder
        /// </summary>
        LVM_DEPTH_MAP_PARAM,
        /// <summary>
        /// camera calibration struct information
        /// </summary>
        LVM_CALIB_PARAM,
        /// <summary>
        /// laser status information
        /// </summary>
        LVM_LASER_PARAM,
        /// <summary>
        /// capture frame configuration
        /// </summary>
        LVM_CAPTURE_PARAM,
        /// <summary>
        /// IO status for input and output
        /// </summary>
        LVM_IO_CTRL_PARAM,
        /// <summary>
        /// temperature servo ctrol struct
        /// </summary>
        LVM_TEMPER_CTRL_PARAM,
        /// <summary>
        /// multiplex device bottom performance and profile
        /// </summary>
        LVM_PROFILE_PARAM
    }
    /// <summary>
    /// Values 0 to 6. Both trigger fields in lvm_capture_param_t use these numbers.
    /// </summary>
    public enum TriggerTypeEnum
    {
        /// <summary>
        /// inner timer
        /// </summary>
        LVM_TRIGGER_TRIG_EN,
        /// <summary>
        /// A pulse from encoder
        /// </summary>
        LVM_TRIGGER_ECODER_A,
        /// <summary>
        /// B pulse from encoder
        /// </summary>
        LVM_TRIGGER_ECODER_B,
        /// <summary>
        /// A and B pulse from encoder
        /// </summary>
        LVM_TRIGGER_ECODER_AB,
        /// <summary>
        /// inner fpga timer
        /// </summary>
        LVM_TRIGGER_TIME_TRIGGER,
        /// <summary>
        /// trigger from IO1
        /// </summary>
        LVM_TRIGGER_DIO1,
        /// <summary>
        /// trigger from IO2
        /// </summary>
        LVM_TRIGGER_DIO2
    }
    /// <summary>
    // EncoderModeEnum, EncoderTypeEnum, CtrlTypeEnum, BufTypeEnum, DeviceChangesEnum and EventTypeEnum
    // repeat the enums in QuatanoLVMCommon.cs (the copy whose values match the SDK), which are built.
#if false
    /// 0 means point cloud and 1 means depth map. This decides whether lvm_buf_t.data points to an
    /// lvm_point_cloud_t or an lvm_depth_map_t.
    /// </summary>
    public enum BufTypeEnum
    {
        LVM_POINT_CLOUD,
        LVM_DEPTH_MAP
    }
    /// <summary>
    /// 0 means offline and 1 means online.
    /// </summary>
    public enum DeviceChangesEnum
    {
        DEVICE_OFFLINE,
        DEVICE_ONLINE
    }
    /// <summary>
    /// Values 0 to 2, passed as the type argument of lvm_event_cb_t.
    /// </summary>
    public enum EventTypeEnum
    {
        /// <summary>
        /// request not acknowledged by the device
        /// </summary>
        EVENT_NACK,
        /// <summary>
        /// camera exposure event
        /// </summary>
        EVENT_CAMERA_EXPOSURE,
        /// <summary>
        /// camera data event, metadata ack in EOF
        /// </summary>
        EVENT_CAMERA_DATA
    }
    /// <summary>
#endif
    /// Upgrade stages in order. SUCCESS (9) and FAILED (10) are the two final states.
    /// </summary>
    public enum UpgradeStatusEnum
    {
        UPGRADE_UNRUN_STATUS,
        UPGRADE_STARTING_STATUS,
        UPGRADE_PREV_VERIF_STATUS,
        UPGRADE_CLEAR_STATUS,
        UPGRADE_WRITE_FW_STATUS,
        UPGRADE_AFTER_VERIF_STATUS,
        UPGRADE_ENDING_STATUS,
        UPGRADE_REBOOTING_STATUS,
        UPGRADE_UNACTIVE_STATUS,
        UPGRADE_SUCCESS_STATUS,
        UPGRADE_FAILED_STATUS
    }
}
namespace EvriTix {
    /// <summary>
    /// Separate from BriveDor.GrabModeEnum despite the shared name. DEPTHMAP is 0 and
    /// INTENSITY_DEPTHMAP is 1.
    /// </summary>
    public enum GrabModeEnum {
        DEPTHMAP,
        INTENSITY_DEPTHMAP,
    }

}
