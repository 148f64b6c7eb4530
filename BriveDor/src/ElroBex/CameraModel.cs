using System;
using System.Runtime.InteropServices;

namespace ElroBex
{
    /// <summary>
    /// Holds the constants, enums, structs and callback delegates that are passed across the native
    /// SDK boundary. None of the structs declare a StructLayout, so they get the C# default of
    /// sequential layout. Their field order and field types therefore set the byte offsets the
    /// native side reads. Reordering, inserting or removing a field, even a private one, shifts
    /// every field after it.
    /// </summary>
    public static class CameraModel
    {
        /// <summary> mac size for sdk</summary>
        public const int SDK_MAC_LEN = 24;

        /// <summary>sn size for sdk</summary>
        public const int SDK_SN_LEN = 16;

        /// <summary>ip size</summary>
        public const int DEVICE_NET_INFO_LEN = 16;

        /// <summary>device name length</summary>
        public const int SDK_DEVICE_NAME_LEN = 32;

        /// <summary>version length</summary>
        public const int SDK_VERSION_LEN = 32;

        /// <summary>trigger range length for encoder</summary>
        public const int ENCODER_BLOCK_LEN = 32;

        /// <summary>fw version length</summary>
        public const int FW_VERSION_LEN = 256;

        /// <summary>sw version length</summary>
        public const int SW_VERSION_LEN = 256;

        /// <summary>data and time length</summary>
        public const int DATE_LEN = 32;

        /// <summary>scene name max length</summary>
        public const int SCENE_NAME_LEN = 64;

        /// <summary>scene describe max length</summary>
        public const int SCENE_DESCRIBE_LEN = 128;

        /// <summary>scene max size</summary>
        public const int MAX_SCENE_SIZE = 5;

        /// <summary>flt-pin-0001 pin point </summary>
        public const string PLUGIN_PIN_FILTER_0001 = "FLT-PIN-0001";

        /// <summary>tran-rigid-0001 angle correction </summary>

        public const string PLUGIN_ANGLE_CORRECT_0001 = "TRAN-RIGID-0001";

        /// <summary>编码器工作模式</summary>
        public enum encoder_mode_t
        {
            /// <summary>双脉冲同正向</summary>
            LVM_ENCODER_CTRL_FORWARD_MODE = 0,

            /// <summary>双脉冲绝对位置同正向</summary>
            LVM_ENCODER_CTRL_FORWARD_ABS_POS_MODE = 1,

            /// <summary>双脉冲双向</summary>
            LVM_ENCODER_CTRL_TWO_WAY_MODE = 2,

            /// <summary>双脉冲反向</summary>
            LVM_ENCODER_CTRL_OPPOSITE_MODE = 3,

            /// <summary>双脉冲绝对位置反向</summary>
            LVM_ENCODER_CTRL_OPPOSITE_ABS_POS_MODE = 4
        }

        /// <summary>编码器倍频参数</summary>
        public enum EncoderTypeEnum
        {
            /// <summary>单倍频模式</summary>
            LVM_ENCODER_MULTI_FREQ_1 = 0,

            /// <summary>四倍频模式</summary>
            LVM_ENCODER_MULTI_FREQ_4 = 1
        }

        /// <summary>摄像机图像数据类型</summary>
        public enum buf_type_t
        {
            /// <summary>亮度图数据</summary>
            LVM_BT_IMAGE = 0,

            /// <summary>点云数据</summary>
            LVM_BT_POINT_CLOUD = 1,

            /// <summary>深度图数据</summary>
            LVM_BT_DEPTH_MAP = 2,

            /// <summary>深度强度图数据</summary>
            LVM_BT_DEPTH_INTENSITY = 3
        }

        /// <summary>摄像机标定信息</summary>
        public struct calib_param_t
        {
            /// <summary>点云法线矢量，O点指向Z+的矢量，外参标定后从摄像机参考坐标系转换到世界系下，范围[0.0, 1.0]</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Double[] dir;

            /// <summary>3x3矩阵R，外参标定后从摄像机坐标系转换到世界坐标系下</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public Double[] world_rotation;

            /// <summary>1x3矩阵T，外参标定后从摄像机坐标系转换到世界坐标系下</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Double[] world_translation;

            /// <summary>标定日期和时间，24小时制，如“2020-05-05 22:33:44”，存储在字符串的前19个单元，第20个单元为填充字节“\0”</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DATE_LEN)]
            public char[] calib_time;
        };

        /// <summary>摄像机捕获模式设置</summary>
        public struct capture_param_t
        {
            /// <summary>捕获模式</summary>
            public CameraModel.buf_type_t capture_data_type;
            /// <summary>捕获方式、捕获同步信号选择模式和数据流触发信号源，该参数不支持写操作<br/>
            /// 通过软件方式发起捕获请求，数据流触发信号由软件发生<br/>
            /// 外部触发信号从IN引脚输入，数据流触发信号由IN引脚输入<br/>
            /// 编码器信号从DIOX/A/B/Z引脚输入，数据流触发信号由编码器信号产生或由插值和抽取方式产生
            /// </summary>
            public CameraModel.ctrl_type_t ctrl_type;

            /// <summary>当ctrl_type设置为编码器捕获方式时，设定该参数</summary>
            /// <remarks>编码器触发开始范围</remarks>
            public int encoder_trigger_in_start;
            /// <summary>当ctrl_type设置为编码器捕获方式时，设定该参数</summary>
            /// <remarks>编码器触发结束范围</remarks>
            public int encoder_trigger_in_end;


            /// <summary>触发信号在摄像机中的延时量，单位为微秒</summary>
            /// <remarks>当前版无意义</remarks>
            public uint ctrl_delay;

            /// <summary>延时触发的图像帧数设置</summary>
            /// <remarks>当前版无意义</remarks>
            public uint ctrl_delay_number;

            /// <summary>已获取图像数据类型下延时图像计数</summary>
            /// <remarks>当前版无意义</remarks>
            public uint ctrl_mode;

            /// <summary>相机的有效触发信号和图数比</summary>
            /// <remarks>若设定为0或者1，则表示一个有效的触发信号产生一帧图像，若设定为M<br/>
            /// （M大于1），则表示M个有效的触发信号产生一帧图像，取值范围是[0, 65535]</remarks>
            public uint trigger_number_per_ctrl;

            /// <summary>IN引脚使用手动触发信号延时大于该值时，摄像机忽略该触发信号，单位为纳秒</summary>
            public uint debounce_time;

            /// <summary>触发信源，详见trigger_type_t</summary>
            public CameraModel.trigger_type_t trigger_input_type;

            /// <summary>在时间触发模式下，设定时间触发信号的频率（分辨率为一位小数）</summary>
            public float time_trigger_freq;

            /// <summary>触发分频系数</summary>
            public uint div_ratio;

            /// <summary>分频相位调节量</summary>
            public uint div_phase;

            /// <summary>IN引脚输出信号类型，详见trigger_type_t</summary>
            public CameraModel.trigger_type_t trigger_output_type;

            /// <summary>OUT引脚信号高电平宽度，单位微秒</summary>
            public uint pulse_width;

            /// <summary>OUT引脚输出信号的分频系数</summary>
            public uint output_div_ratio;

            /// <summary>
            /// This field has no access modifier, so it is private, but sequential layout still
            /// marshals it. It takes four bytes between output_div_ratio and encoder_block_range.
            /// Deleting it would move the whole encoder block table four bytes earlier than the
            /// native struct expects.
            /// </summary>
            int block_total_enable;

            /// <summary>编码器工作区的可激活的有效范围</summary>
            /// <remarks>要求每个工作区之间不存在重叠，每个工作区范围之间不允许存在交集<br/>
            /// lvm_encoder_block_range_t，ElroBex.CameraModel.lvm_encoder_block_range_t</remarks>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.ENCODER_BLOCK_LEN)]
            public CameraModel.lvm_encoder_block_range_t[] encoder_block_range;

        };

        /// <summary>摄像机采集配置</summary>
        public struct config_param_t
        {
            /// <summary>曝光时间，单位为纳秒</summary>
            public int expsure_time;

            /// <summary>传感器增益系数</summary>
            public float gain_k;

            /// <summary>传感器增益偏置</summary>
            public int gain_offset;

            /// <summary>可编程增益（PGA）的增益系数，[0, 255]</summary>
            public int gain_pga;

            /// <summary>传感器模拟电压</summary>
            public int vramp;

            /// <summary>HDR最大工作模式，0到3级别模式数依次递减</summary>
            /// <remarks>当开启HDR工作后会降低数据帧率，值越大，数据更新速度越慢，慎用</remarks>
            public int hdr_mode;

            /// <summary>HDR曝光时间1</summary>
            public int expsure_time_hdr1;

            /// <summary>HDR曝光时间2</summary>
            public int expsure_time_hdr2;

            /// <summary>使能分段HDR，分段HDR工作时候默认自动开启亮线补偿功能</summary>
            public Int16 piecewise_hdr_en;

            /// <summary>分段HDR模式，0到3、0表示关闭，有效范围[0，3]，值越大，对颜色的细分影响越明显</summary>
            public int piecewise_hdr_level;

            /// <summary>使能噪点滤除</summary>
            public int filter_enable;

            /// <summary>水平方向的高斯核的标准差，控制水平方向的滤波程度</summary>
            public Double filter_sigmah;

            /// <summary>垂直方向的高斯核的标准差，控制垂直方向的滤波程度</summary>
            public Double filter_sigmav;

            /// <summary>空像素填充位置，255为空像素值条件下的填充值和数据有效标志列</summary>
            public float null_filler_x;

            /// <summary>空像素填充位置，255为空像素值条件下的填充值和数据有效标志行</summary>
            public float null_filler_y;

            /// <summary>中值模式的窗口大小分别配置，[0，15]</summary>
            public float median_x;

            /// <summary>中值模式的窗口大小分别配置，[0，15]</summary>
            public float median_y;

            /// <summary>均值模式的窗口大小分别配置，[0，15]</summary>
            public float average_x;

            /// <summary>均值模式的窗口大小分别配置，[0，15]</summary>
            public float average_y;

            /// <summary>上边界线（没有显示：用户区间上边界）</summary>
            public int top_edge;

            /// <summary>下边界线（没有显示：用户区间下边界）</summary>
            public int bottom_edge;

            /// <summary>激光随机噪点过滤使用的阈值</summary>
            public int cut_thresh;

            /// <summary>增强去艺术反光噪点</summary>
            /// <remarks><para>开启后激光中心位置左右一定范围都被认为无效数据清除，该功能后续优化：打包为插件、根据不同材质自适应调档、提供激光分离度优化参数</para>
            /// <para>0 Off ,1 Low, 2 High, 其他 预留扩展3级模式 关闭或者Low为稳定档位</para></remarks>
            public int reflect_level;

            /// <summary>
            /// This is a private block of 7 * 4 = 28 ints, which is 112 bytes. Code outside the
            /// struct can never read or write it. It is here so that roi_enable, roi_table,
            /// roi_index and static_roi_index land at their native offsets. SizeConst must stay at
            /// 28, and the array must hold exactly that many elements when marshaled, or the fields
            /// after it shift.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7 * 4)]
            private int[] detect_coefficient;

            /// <summary>自动ROI开关，0， 关闭ROI功能，1，开启ROI功能</summary>
            public int roi_enable;

            /// <summary>客户定义的自动ROI区间参数表，最多支持15个自动ROI</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15, ArraySubType = UnmanagedType.Struct)]
            public config_roi_t[] roi_table;

            /// <summary>客户定义的自动ROI查找列表，长度最大是45</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15 * 3, ArraySubType = UnmanagedType.U4)]
            public UInt32[] roi_index;

            /// <summary>对应查找列表中的索引值，从0开始，STATIC_ROI_INDEX对应多个索引值时，除最后一个索引通过ROI_INDEX[STATIC_ROI_INDEX + AUTO_ROI_MAX * 3 - 1]起始判断，其他索引通过ROI_INDEX[STATIC_ROI_INDEX * 3]和ROI_INDEX[STATIC_ROI_INDEX * 3 + 1]结束</summary>
            public int static_roi_index;
        }

        /// <summary>ROI参数</summary>
        public struct config_roi_t
        {
            /// <summary>ROI自适应策略的ROI颜色矢量，Rmin、Gmin、Bmin</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 3, ArraySubType = UnmanagedType.U2)]
            public UInt16[] low;

            /// <summary>ROI自适应策略的ROI颜色矢量，Rmax、Gmax、Bmax</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 3, ArraySubType = UnmanagedType.U2)]
            public UInt16[] high;
        }

        /// <summary>摄像机三种捕获方式</summary>
        public enum ctrl_type_t
        {
            /// <summary>软件方式捕获</summary>
            /// <remarks>软件方式由接口函数control发起捕获请求或请求停止捕获</remarks>
            SOFTWARE_CTRL = 0,

            /// <summary>IN引脚外部触发捕获</summary>
            /// <remarks>能以高频率的信号捕获</remarks>
            HARDWARE_CTRL = 1,

            /// <summary>编码器触发方式</summary>
            /// <remarks>当编码器设备传出脉冲信号时，摄像机开始捕获</remarks>
            ENCODER_CTRL = 2
        }

        /// <summary>深度数据配置参数，用户获取深度图中配置的参数</summary>
        public struct depth_map_param_t
        {
            /// <summary>
            /// This is the first field of the struct and is private, so callers cannot set it. It
            /// still takes four bytes at offset zero. interpolation_len_max and every field after
            /// it rely on it being there.
            /// </summary>
            int data_format;

            /// <summary>最大插值距离</summary>
            public int interpolation_len_max;

            /// <summary>X轴起始值</summary>
            public float x_min;

            /// <summary>X轴结束值</summary>
            public float x_max;

            /// <summary>按X轴投影时最小间隔值</summary>
            public float z_min;

            /// <summary>Z轴换算系数</summary>
            public Double z_scale;

            /// <summary>X轴换算系数</summary>
            public Double x_scale;

            /// <summary>Y轴换算系数</summary>
            public Double y_scale;
        }

        /// <summary> device informatin: platform information + production information</summary>
        public struct dev_info_t
        {
            /// <summary>platform id, can only be read, not written<br/>
            /// <para>platform introduces: 2100(da),2200(dhs),2300(da2),2400(axm1),2500(mm1),2700(dcm1),</para>
            /// <para>2800(dgm1),2900(dbs1),2000(db1),2000p(db1p),1800(da1),1900(db1se)</para></summary>
            public int platform_id;

            /// <summary>the time currently taken to setup laser</summary>
            public UInt32 laser_setup_time;

            /// <summary>image pixels in x-axis direction</summary>
            public int pixel_width;

            /// <summary>image pixels in y-axis direction</summary>
            public int pixel_height;

            /// <summary>X-axis correction parameter</summary>
            /// <remarks>Actual X-axis coordinate = x * (1 + w1 * (z - d1)) * (1 + w2 * (z - d2))</remarks>
            public float w1;

            /// <summary>Z-axis threshold for X-axis parameter w1 to take effect</summary>
            /// <remarks>Z-axis threshold for X-axis parameter w1 to take effect</remarks>
            public float d1;

            /// <summary>X-axis correction parameter</summary>
            /// <remarks>Actual X-axis coordinate = x * (1 + w1 * (z - d1)) * (1 + w2 * (z - d2))</remarks>
            public float w2;

            /// <summary>Z-axis threshold for X-axis parameter w2 to take effect</summary>
            /// <remarks>Z-axis threshold for X-axis parameter w2 to take effect</remarks>
            public float d2;

            /// <summary>middleware version</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.FW_VERSION_LEN)]
            public char[] mw_version;

            /// <summary>firmware version</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.FW_VERSION_LEN)]
            public char[] fw_version;

            /// <summary>device model</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.SDK_DEVICE_NAME_LEN)]
            public char[] device_name;

            /// <summary>device SN</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.SDK_SN_LEN)]
            public char[] sn;

            /// <summary>the realtime IP address of the device</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DEVICE_NET_INFO_LEN)]
            public char[] ip;

            /// <summary>the real-time subnet mask</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DEVICE_NET_INFO_LEN)]
            public char[] mask;

            /// <summary>the real-time gateway</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DEVICE_NET_INFO_LEN)]
            public char[] gw;

            /// <summary>the user set the IP address of the device</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DEVICE_NET_INFO_LEN)]
            public char[] ip_set;

            /// <summary>the subnet mask set by the user</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DEVICE_NET_INFO_LEN)]
            public char[] mask_set;

            /// <summary>user-configured gateway</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DEVICE_NET_INFO_LEN)]
            public char[] gw_set;

            /// <summary>mac address of the device</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.SDK_MAC_LEN)]
            public char[] mac;

            /// <summary>firmware burn day, the format is: xxx:MMM dd hh: mm: ss yyyy, Thu Oct 15 9:58:37 2020</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DATE_LEN)]
            public byte[] date;
        }

        /// <summary>device real-time status parameters
        /// <para>tip: timeout acquisition hardware parameters, some counts are invalid</para>
        /// </summary>
        public struct dev_state_t
        {
            /// <summary>middleware version nubmer</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.SDK_VERSION_LEN * 2)]
            public char[] version;

            /// <summary>device connection status</summary>
            public int link_health;

            /// <summary>"LVM_CONFIG_PARAM" parameter of the "802.1 AV" transmitted by the user</summary>
            /// <remarks>If the TCP connection is not established, the setting will not take effect</remarks>
            public UInt32 linkspeed_user_expected;

            /// <summary>If PARA_CONFIG is issued after the setting parameter PARA_IO_CTRL</summary>
            /// <remarks>The actual data rate of the device will be automatically adjusted according to this parameter limit</remarks>
            public UInt32 linkspeed_hw_working;

            /// <summary>LED light status</summary>
            /// <remarks>0, LED is off; 1, LED is green; 2, LED is red</remarks>
            public int red_led;

            /// <summary>the reason for the LED being red</summary>
            public int red_led_reason;
            /// <summary>the current status of the device, idle or collected</summary>
            public int task;

            /// <summary>device network status</summary>
            /// <remarks>0:TCP connecting, 1:TCP connected correctly, 2:UDP connecting, 3:UDP communication is ok</remarks>
            public int status;
            /// <summary>Permissions under which the parameters of the device have been modified and remote control is allowed</summary>
            public int para_privilege;

            /// <summary>only valid for "4.0 security flagship"</summary>
            public int encoder_loc;
            /// <summary>encoder pulse count</summary>
            public UInt32 encoder_pulse_counter;
            /// <summary>image capture trigger signal count (effective acquisition count)<br/>
            /// range [0, 65535], meet the upper limit and then accumulate to start the count</summary>
            public UInt32 trigger_pulse_counter;
            /// <summary>the count of the image capture trigger signal in each acquisition task, with each new task, the count increases again</summary>
            public UInt32 trigger_div_counter;
            /// <summary>image frame interpolation trigger signal count</summary>
            public UInt32 array_pulse_counter;
            /// <summary>the count of the image interpolation trigger signal in the current task</summary>
            public UInt32 array_div_counter;

            /// <summary>after image capture off, device status will be updated, number of captured data frames</summary>
            public UInt32 effective_pulse_counter;
            /// <summary>the acquisition number data frame from the beginning to the end of the acquisition</summary>
            public UInt32 data_frame_counter;
            /// <summary>the number of data frames lost</summary>
            public UInt32 lost_pulse_counter;
            /// <summary>device buffer overflow statistics count</summary>
            public UInt32 buffer_overflow_counter;

            /// <summary>DIO1 pin level</summary>
            public UInt32 DIO1_level;
            /// <summary>DIO2 pin level</summary>
            public UInt32 DIO2_level;
            /// <summary>IN pin level</summary>
            public UInt32 TRIGGER_EN_level;
            /// <summary>IN pin level</summary>
            public UInt32 IN_level;
            /// <summary>A pin level</summary>
            public UInt32 A_level;
            /// <summary>B pin level</summary>
            public UInt32 B_level;
            /// <summary>Z pin level</summary>
            public UInt32 Z_level;

            /// <summary>J28 module temperature (in Celsius), when the module is not deployed, it will always display the default value of -273.2</summary>
            public float temperature_j28;
            /// <summary>J29 module temperature (in Celsius), when the module is not deployed, it will always display the default value of -273.2</summary>
            public float temperature_j29;
            /// <summary>J30 module temperature (in Celsius), when the module is not deployed, it will always display the default value of -273.2</summary>
            public float temperature_j30;
            /// <summary>hardware report interval (ms) for this state parameter</summary>
            public UInt32 hw_report_gap;
        }

        /// <summary>laser parameter and array</summary>
        public struct laser_param_t
        {
            /// <remarks>0, turn off; 1, turn on</remarks>
            public int laser_enable;
            /// <remarks>0, turn off; 1, turn on</remarks>
            public int array_enable;
            /// <remarks>integer, range is [0~100]</remarks>
            public int laser_power;
            /// <remarks>line select value [0, 7]</remarks>
            public int laser_line_select;
        }

        /// <summary>摄像机数据buf。所有成员仅供sdk内部使用</summary>
        struct lvm_buf_t
        {
            /// <summary>
            /// The buffer struct has no access modifier, so it is internal to this assembly. IntPtr
            /// is 4 bytes in a 32-bit process and 8 in a 64-bit one, so every offset in this struct
            /// depends on the bitness of the process. The native library must be loaded with the
            /// same bitness.
            /// </summary>
            public IntPtr dev;
            /// <summary>
            /// This field is private, but it still takes its enum-sized four bytes in the layout.
            /// It sits between dev and frame_num and must stay in that position.
            /// </summary>
            buf_type_t type;
            /// <summary>
            /// This is a four-byte counter. The UInt64 that follows has 8-byte alignment, so where
            /// padding appears depends on the pointer size before it. With 8-byte pointers, dev,
            /// type and frame_num together fill 16 bytes and frame_size starts on an 8-byte
            /// boundary with no gap.
            /// </summary>
            public UInt32 frame_num;
            /// <summary>
            /// This is the only 64-bit integer in the struct. Narrowing it to UInt32 would shift
            /// head_size and every field after it, and would also change the padding.
            /// </summary>
            public UInt64 frame_size;
            /// <summary>
            /// From here to fid_latest and frame_lost_acc the fields are 32-bit unsigned integers
            /// packed back to back. Their order has to match the native definition exactly, because
            /// sequential layout assigns offsets by declaration order.
            /// </summary>
            public UInt32 head_size;
            public UInt32 line_size;
            public UInt32 width;
            public UInt32 height;
            /// <summary>
            /// fid_latest and frame_lost_acc are both UInt32. A value above int.MaxValue reads
            /// correctly only as long as these stay unsigned.
            /// </summary>
            public UInt32 fid_latest;
            public UInt32 frame_lost_acc;
            /// <summary>
            /// reserved and data are native pointers. The managed side only holds their addresses
            /// and does not own or free the memory behind them.
            /// </summary>
            public IntPtr reserved;
            /// <summary>
            /// data is the last field. Its offset depends on the pointer size and on all the fields
            /// above it, so a change to any earlier field moves it.
            /// </summary>
            public IntPtr data;
        }

        /// <summary>摄像机信息</summary>
        public struct lvm_cam_info_t
        {
            /// <summary>IP地址</summary>
            public String ip;
            /// <summary>摄像机型号</summary>
            public String model;
            /// <summary>SN号</summary>
            public String sn;
        }

        /// <summary>按行点云发送深度图时传输的数据结构（可选择点云和深度图都发送）</summary>
        public struct lvm_cam_section_data_t
        {
            /// <summary>按行点云发送，深度图数据起始指针</summary>
            /// <remarks>内存组织方式是二维数组：L行W列，该数组元素为无符号16位整型</remarks>
            /// <pre>若该值为NULL，表示该字段不需要</pre>
            public IntPtr depth_map_data;

            /// <summary>按行点云发送，灰度图数据起始指针</summary>
            /// <remarks>内存组织方式是二维数组：L行W列，该数组元素为无符号16位整型</remarks>
            /// <pre>若该值为NULL，表示该字段不需要</pre>
            public IntPtr intensity_map_data;
        }

        /// <summary>深度图数据结构（PARA_DEPTH_MAP类型参数）</summary>
        public struct lvm_depth_map_t
        {
            /// <summary>数据包头内容</summary>
            public lvm_frame_head_t head;

            /// <summary>X轴数据起始值(询问摄像机中)</summary>
            /// <see cref="{depth_map_param.x_min}"/>
            public int x_offset;

            /// <summary>Y轴数据起始值索引(询问摄像机中)</summary>
            /// <see cref="{dev_info.laser_setup_time}"/>
            public UInt64 y_offset;

            /// <summary>当前capture模式参数（询问摄像机中)</summary>
            /// <see cref="{depth_map_param_t}"/>
            public IntPtr param;

            /// <summary>指向深度数组的起始指针，有效范围是[0,65535]</summary>
            /// <remarks>内存组织方式是二维数组：L行x_range列（SDK中，L和x_range的值由用户配置）<br/>
            /// 数组元素为无符号16位整型，值范围[0,65535]
            /// </remarks>
            public IntPtr data;

            /// <summary>指向灰度图数据起始指针</summary>
            /// <remarks><para>内存组织方式是二维数组：L行W列，该数组元素为无符号16位整型，值范围[0,65535]</para>
            /// <para>若该值为NULL，表示该字段不需要</para>
            /// </remarks>
            public IntPtr intensity_img;
        };

        /// <summary>摄像机对象结构</summary>
        /// <remarks><para>定义摄像机设备对象, 所有成员仅供sdk内部使用</para></remarks>
        /// <note>该对象未创建和初始化，不能将该结构体中任何一个参数作为有效参数，其中包含了中间件、摄像机信息，未初始化的对象不能调用SDK接口，必须使用SDK函数创建摄像机时，才能调用其他SDK接口函数进行设备控制</note>
        /// <note>访问摄像机对象后，按结构定义的存储偏移量计算应用指针，不能超过自身偏移地址的计数范围，否则将出现崩溃。</note>
        public struct lvm_dev_t
        {
            /// <summary>激光平面的IP地址</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.DEVICE_NET_INFO_LEN)]
            public char[] connect_ip;

            /// <summary>中间件识别的摄像机型号</summary>
            public int connect_dev_type;

            /// <summary>指向lvm_device_info_t结构体的指针，该结构体内容摄像机设备平台和产品信息</summary>
            public IntPtr dev_info;

            /// <summary>摄像机实时状态参数</summary>
            public IntPtr state_param;

            /// <summary>PARA_TEMPER_CTRL</summary>
            public IntPtr temper_ctrl;

            /// <summary>摄像机配置参数</summary>
            public IntPtr config_param;

            /// <summary>指向lvm_depth_map_param结构体的指针</summary>
            public IntPtr depth_map_param;

            /// <summary>指向lvm_calib_param结构体的指针</summary>
            public IntPtr calib_param;

            /// <summary>指向lvm_laser_param结构体的指针</summary>
            public IntPtr laser_param;

            /// <summary>指向lvm_capture_param结构体的指针</summary>
            public IntPtr capture_param;

            /// <summary>指向lvm_io_ctrl_param结构体的指针</summary>
            public IntPtr io_ctrl_param;

            /// <summary>
            /// This is a private inline array of MAX_SCENE_SIZE (5) scene structs. Each scene
            /// embeds two fixed-length strings of 64 and 128 characters, so the block is large.
            /// error_code, event_cb, frame_cb and the pointers after it depend on this block's
            /// exact marshaled size. The array must contain exactly five elements when the struct
            /// is marshaled to native code.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CameraModel.MAX_SCENE_SIZE)]
            private CameraModel.lvm_scene_param_t[] scene_param;

            /// <summary>摄像机操作时记录的错误码</summary>
            /// <remarks>errorcode参数说明查看下面的该数据机构的枚举值，
            /// 打开摄像机时通过Error Callback监控摄像机异常时，在Callback回调最后一个参数为错误码，
            /// 调用SDK函数时生成的错误码，可通过SDK函数直接获取。</remarks>
            /// <see cref="CameraModel.error_code_t"/>
            public int error_code;

            /// <summary>异常处理回调</summary>
            public CameraModel.lvm_event_cb_t event_cb;

            /// <summary>数据回调</summary>
            public CameraModel.lvm_frame_cb_t frame_cb;

            /// <summary>指向lvm_hw_t结构体的指针</summary>
            public IntPtr hw;

            /// <summary>用户指定的通用指针</summary>
            public IntPtr context;

            /// <summary>保留项</summary>
            public IntPtr reserved;

            /// <summary>保留项</summary>
            public IntPtr other_reserved;

            /// <summary>指向lvm_profile_param的指针</summary>
            public IntPtr profile_param;

            /// <summary>保留项</summary>
            public IntPtr buffer;
        }

        /// <summary>摄像机回调设置</summary>
        /// <remarks>使用摄像机回调时候，要求同一台摄像机的事件处理写在一个回调函数中，不同摄像机使用了多次注册摄像机回调时，需要注册多次事件处理。</remarks>
        /// <param name="changes">设备改变类型</param>
        /// <param name="info">摄像机改变信息</param>
        /// <returns>0,成功/非0，失败</returns>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate int lvm_device_change_cb_t(CameraModel.lvm_device_changes_t changes, CameraModel.lvm_cam_info_t info);

        /// <summary>设备改变类型</summary>
        public enum lvm_device_changes_t
        {
            /// <summary>摄像机连接</summary>
            DEV_CHANGE_CONNECT = 0,

            /// <summary>摄像机断开</summary>
            DEV_CHANGE_DISCONNECT = 1
        }

        /// <summary>编码器模式设置</summary>
        public struct lvm_encoder_block_range_t
        {
            /// <summary>编码器工作区域使能控制</summary>
            /// <remarks>0，工作区关闭，1，工作区开启</remarks>
            public int block_enable;

            /// <summary range="2.0, 20.0">非负整数，范围[2.0, 20.0]</summary>
            public UInt32 block_range_start;

            /// <summary range="3.0, 20000.0">非负整数，范围[3.0, 20000.0]，并且要求$y_end &gt; y_start$</summary>
            public UInt32 block_range_end;
        }

        /// <summary>编码器控制</summary>
        public struct lvm_encoder_ctrl_config_t
        {
            /// <summary>工作区间起始编码点值</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
            public int[] start;

            /// <summary>工作区间结束编码点值</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
            public int[] stop;

            /// <summary>工作区间使能标志位</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public String enable;

            /// <summary>预留字节，供后续扩展使用</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
            public int[] reserve;

        }

        /// <summary>SDK错误码</summary>
        /// <remarks>SDK事件直接上报的错误码，均是错误级别，错误码均是四位数字，
        /// 说明：SDK事件码值为40048或5*为摄像机硬件报错错误码值。
        /// 工控机通信接口不通,比如网线松开、静态地址问题、动态地址问题<br/>
        /// <para>1.0-lva001设备默认IP地址为169.254.255.25，使用LVMCameraTool工具配置时，
        /// 使用LVMCameraTool不勾选动态获取当前TCP网段的IP时，默认IP地址为169.254.255.25，
        /// LVMCameraTool勾选动态获取当前TCP网口网段的IP，需要正确设置和获取工控机TCP网口地址，
        /// 此时将使用169.254.5.线路上的未使用过的IP地址。
        /// 摄像机常见静态IP参考如下：<pre>169.254.3.*
        /// 169.254.4.*
        /// 169.254.5.*
        /// 169.253.6.*
        /// 169.254.7.*
        /// ……………………………………
        /// 169.254.80.*
        /// 169.254.81.*
        /// 169.254.255.25</pre></para>
        /// <para>2.0-lva002设备默认IP地址为10.10.9.244，
        /// 使用LVMCameraTool配置时，使用LVMCameraTool不勾选动态获取当前TCP网段的IP时，默认IP地址为10.10.9.244，
        /// LVMCameraTool勾选动态获取当前TCP网口网段的IP，需要正确设置和获取工控机TCP网口地址，
        /// 此时将使用10.10.9.244线路上的未使用过的IP地址。摄像机常见静态IP参考如下：<pre>
        /// 10.10.9.244
        /// 10.10.9.200
        /// 10.10.9.100
        /// 10.10.9.50
        /// 10.10.9.20
        /// ……………………………………
        /// 10.10.9.253</pre></para>
        /// <para>3.0-lw2xx设备默认IP地址为192.168.3.10，</para><para>4.0-lw3xx设备默认IP地址为192.168.10.2，
        /// 使用LVMCameraTool配置时，使用LVMCameraTool不勾选动态获取当前TCP网段的IP时，默认IP地址为192.168.3.10，
        /// LVMCameraTool勾选动态获取当前TCP网口网段的IP，需要正确设置和获取工控机TCP网口地址，此时将使用192.168.3.10线路上的
        /// 未使用过的IP地址。摄像机常见静态IP参考如下：<pre>
        /// 192.168.3.10
        /// 192.168.3.20
        /// ……………………………………
        /// 192.168.3.80
        /// 192.168.3.100
        /// 192.168.3.200
        /// ……………………………………
        /// 192.168.3.254</pre></para>
        /// <para>5.0-lw8xx设备默认IP地址为169.254.255.25，和1.0设备相同</para>
        /// </remarks>
        /// <remarks>该枚举值只有0^100多个有效错误码，其他值为错误级别，
        /// 说明：SDK事件码值大于2000为摄像机硬件报错错误码值。</remarks>
        public enum error_code_t
        {
            /// <summary>正常</summary>
            CORRECT = 0,

            /// <summary>SDK未初使化</summary>
            SDK_NOT_INIT = 40000,

            /// <summary>摄像机未链接</summary>
            /// <remarks>1.01、0-lva001设备默认IP地址为“169.254.255.25”，使用LVMCameraTool配置时，
            /// 使用LVMCameraTool不勾选动态获取当前TCP网段的IP时，默认IP地址为“169.254.255.25”，
            /// LVMCameraTool勾选动态获取当前TCP网口网段的IP，
            /// 需要正确设置和获取工控机TCP网口地址，此时将使用“169.254.5.”
            /// 线路上的未使用过的IP地址，摄像机常见静态IP参考如下：
            /// ```
            /// “169.254.3.*”
            /// “169.254.4.*”
            /// “169.254.5.*”
            /// “169.253.6.*”
            /// “169.254.7.*”
            /// ……………………………………
            /// “169.254.80.*”
            /// “169.254.81.*”
            /// ```
            /// 02、lva002设备默认IP地址为“10.10.9.244”，
            /// 使用LVMCameraTool配置时，使用LVMCameraTool不勾选动
            /// 态获取当前TCP网段的IP时，默认IP地址为“10.10.9.244”，LVMCameraTool勾选动态获取当前TCP网口网
            /// 段的IP，需要正确设置和获取工控机TCP网口地址，此时将使用“10.10.9.244”线路上的未使用过的IP地址，
            /// 摄像机常见静态IP参考如下：
            /// ```
            /// 10.10.9.244。
            /// 10.10.9.200。
            /// 10.10.9.100。
            /// 10.10.9.50。
            /// 10.10.9.20。
            /// ……………………………………
            /// 10.10.9.253。
            /// ```
            /// 03、lw2xx设备默认IP地址为“192.168.3.10”，使用LVMCameraTool配置时，使用LVMCameraTool不
            /// 勾选动态获取当前TCP网段的IP时，默认IP地址为“192.168.3.10”，LVMCameraTool勾选动态获取当前TCP网口网
            /// 段的IP，需要正确设置和获取工控机TCP网口地址，此时将使用“192.168.3.10”线路上的未使用过的IP地址，
            /// 摄像机常见静态IP参考如下：
            /// ```
            /// “192.168.3.10”
            /// “192.168.3.20”
            /// ……………………………………
            /// “192.168.3.80”
            /// “192.168.3.100”
            /// “192.168.3.200”
            /// ……………………………………
            /// “192.168.3.254”
            /// ```
            /// 04、lw3xx设备默认IP地址为“192.168.10.2”，使用LVMCameraTool配置时，使用LVMCameraTool不
            /// 勾选动态获取当前TCP网段的IP时，默认IP地址为“192.168.10.2”，LVMCameraTool勾选动态获取当前TCP网口网
            /// 段的IP，需要正确设置和获取工控机TCP网口地址，此时将使用“192.168.10.2”线路上的
            /// 未使用过的IP地址，摄像机常见静态IP参考如下：
            /// ```
            ///  “192.168.10.2”
            ///  “192.168.10.3”
            ///  ……………………………………
            ///  “192.168.10.80”
            ///  “192.168.10.100”
            ///  “192.168.10.200”
            ///  ……………………………………
            /// “192.168.10.254”
            /// “169.254.255.25”
            /// ```
            /// 05、lw8xx设备默认IP地址为“169.254.255.25”，和1.0设备相同。
            /// </remarks>
            DEV_NOT_LINK_ERROR = 40001,

            /// <summary>输入参数错误</summary>
            INPUT_PARAMETER_ERROR = 40002,

            /// <summary>中间件初始化失败</summary>
            MIDDLEWARE_INIT_FAILED = 40003,

            /// <summary>中间件未开启</summary>
            UDP_SERVICE_IS_NOT_RUNNING = 40004,

            /// <summary>中间件初始化失败</summary>
            DEV_INIT_FAILED = 40005,

            /// <summary>摄像机启动失败</summary>
            DEV_OPEN_FAILED = 40006,

            /// <summary>摄像机启动超时</summary>
            DEV_OPEN_TIMEOUT = 40007,

            /// <summary>摄像机启动失败，响应摄像机型号核号不匹配</summary>
            DEV_OPEN_MODEL_NOT_MATCH = 40008,

            /// <summary>内存申请失败</summary>
            MALLOC_FAILED = 40009,

            /// <summary>摄像机参数不匹配</summary>
            DEV_PARAM_DO_NOT_MATCH = 40010,

            /// <summary>文件不存在</summary>
            OPEN_FILE_FAILED = 40011,

            /// <summary>摄像机文件格式不匹配</summary>
            FILE_FORMAT_DO_NOT_MATCH = 40012,

            /// <summary>摄像机参数设置失败</summary>
            SET_PARAM_FAILED = 40013,

            /// <summary>摄像机重启失败</summary>
            DEV_REBOOT_FAILED = 40014,

            /// <summary>编码器复位失败</summary>
            RESET_ENCODER_FAILED = 40015,

            /// <summary>摄像机不能低版本回滚失败</summary>
            DEV_CANNOT_BE_ROLLED_BACK_UPGRADE = 40016,

            /// <summary>摄像机升级失败</summary>
            DEV_START_UPGRADE_FAILED = 40017,

            /// <summary>摄像机激活失败</summary>
            DEV_START_ACTIVATE_FAILED = 40018,

            /// <summary>摄像机从停止到启动失败</summary>
            DEV_RESTART_GRAB_ERROR = 40019,

            /// <summary>异步模式下未注册全局回调函数</summary>
            /// <remarks>异步采集模式下需要注册GetImageData等采集回调函数才能成功获取数据</remarks>
            ASYNC_GRAB_MUST_REGISTER_CALLBACK = 40020,

            /// <summary>摄像机设置升级进度失败</summary>
            DEV_UPGRADE_STATUS_CALL_API_ERROR = 40021,

            /// <summary>摄像机设置重启进度失败</summary>
            DEV_REBOOT_STATUS_CALL_API_ERROR = 40022,

            /// <summary>摄像机网络参数重置失败</summary>
            DEV_NET_SET_STATUS_CALL_API_ERROR = 40023,

            /// <summary>SDK重复初始化</summary>
            SDK_REPEATED_INIT = 40024,

            /// <summary>摄像机采集数据类型为0无效值</summary>
            DEV_NOT_SELECT_GRAB_TYPE = 40025,

            /// <summary>摄像机回滚旧版本参数失败</summary>
            DEV_RECOVERY_PARAM_FAILED = 40026,

            /// <summary>摄像机状态没有准备好</summary>
            DEV_NOT_READY_FAILED = 40027,

            /// <summary>摄像机上传数据过大，摄像机未能及时处理</summary>
            DEV_MAX_RATE_EXCEEDED = 40028,

            /// <summary>设置摄像机参数错误，SDK检测单次参数不合理时返回</summary>
            DEV_PARAM_ERROR = 40029,

            /// <summary>摄像机加载参数失败</summary>
            DEV_LOAD_DATA_ERROR = 40030,

            /// <summary>插件初始化失败</summary>
            PLUGIN_INIT_FAILED = 40031,

            /// <summary>插件未初始化</summary>
            PLUGIN_UNINIT = 40032,

            /// <summary>插件固件版本不匹配</summary>
            FW_VERSION_UNMATCHED = 40033,

            /// <summary>摄像机参数获取超时</summary>
            DEV_PARAM_GET_TIMEOUT = 40034,

            /// <summary>摄像机系统创建网络socket失败</summary>
            /// <remarks>摄像机的TCP，UDP，系统错误，
            /// 请检查网络设置，系统是否把21000或20001端口使用，
            /// 如果不是，比如SDK检测摄像机未使用49152到65535范围的端口，建议重启机器解决系统问题</remarks>
            DEV_CONNECT_SOCKET_CREATE_FAILED = 40035,

            /// <summary>摄像机类型不允许</summary>
            DEV_TYPE_UNMATCHED = 40036,

            /// <summary>摄像机工作参数或静态参数为空</summary>
            WORKING_PARAM_NONE = 40037,

            /// <summary>摄像机硬件授权问题</summary>
            DEV_AUTHORIZE_ERROR = 40038,

            /// <summary>场景已经被客户使用</summary>
            SCENE_PARAM_ROW_USE_DONE = 40039,

            /// <summary>摄像机采集状态未关闭失败</summary>
            DEV_PARAM_GRAB_STATUS_ERROR = 40040,

            /// <summary>摄像机TOP参数文件发送失败</summary>
            DEV_TOP_INFO_SEND_FAILED = 40041,

            /// <summary>摄像机型号不支持当前SDK版本</summary>
            /// <remarks>SDK根据SDK文件夹中的摄像机型号库文件加载SDK，摄像机需要使用SDK安装套件时提供的对应的设备型号匹配的SDK。
            /// 摄像机无法变更为其他摄像机型号的SDK上工作，配套的摄像机型号必须匹配。</remarks>
            UNSUPPORTED_DEVICE_MODEL = 40042,

            /// <summary>摄像机组织系统网络繁忙或者初始化未完成，</summary>
            SDK_OFFLINE = 90000,

            /// <summary>SDK传入摄像机操作句柄时错误</summary>
            SDK_HANDLE_ZERO = 90001,

            /// <summary>SDK未按照规则推荐获取参数文件</summary>
            SDK_DIRECOTRY_NOT_FIND = 90002,

            /// <summary>SDK异常</summary>
            SDK_EXCEPTION = 90003,

            /// <summary>SDKAPI超时</summary>
            SDK_INTERFACE_TIMEOUT = 90004,

            /// <summary>数组边界值错误</summary>
            SDK_ARRAY_SIZE_ERROR = 90005,

            /// <summary>函数参数错误</summary>
            SDK_PARAM_ERROR = 90006,

            /// <summary>摄像机上一个采集任务未能关闭</summary>
            SDK_DEV_IN_TASK = 90007,

            /// <summary>摄像机流程错误</summary>
            SDK_DEV_FLOW_ERROR = 90008
        }

        /// <summary>Codes that CameraApi returns itself, taken from error_code_t so that they read
        /// with the same table as the codes the device reports.</summary>
        public enum lvm_error_code
        {
            LVM_OK = error_code_t.CORRECT,
            LVM_ERR_NOINIT = error_code_t.SDK_NOT_INIT,
            LVM_ERR_NO_CONNECTED = error_code_t.DEV_NOT_LINK_ERROR,
            LVM_ERR_INVALID_PARAM = error_code_t.INPUT_PARAMETER_ERROR,
            LVM_ERR_NO_DEVICE = error_code_t.SDK_HANDLE_ZERO,
            LVM_ERR_DEV_EXCEP = error_code_t.SDK_EXCEPTION,
            LVM_ERR_TIMEOUT = error_code_t.SDK_INTERFACE_TIMEOUT
        }

        /// <summary>Point cloud generation mode, passed as the first switch of lvm_alloc_pcld_buf.</summary>
        public enum lvm_gen_pcld_mode_t
        {
            GEN_PCLD_MODE_VERTICLE = 0
        }

        /// <summary>Point cloud layout, passed as the second switch of lvm_alloc_pcld_buf.</summary>
        public enum lvm_pcld_type_t
        {
            POINT_CLOUD_TYPE_FLOAT3 = 0,
            POINT_CLOUD_TYPE_FLOAT3_AND_INTENSITY = 1
        }

        /// <summary>摄像机帧标志位定义</summary>
        /// <remarks>
        /// <para>一般情况下，摄像机输入模式为“2”时，采集到达时间会过长，
        /// 比较容易出现以下标志位，实际使用过程中，上位机接收的数据最大帧内长度不超过20M字节</para>
        /// <para>数据头部标志位</para>
        /// <list type="buf_type_t">
        /// <item>
        /// <term>LVM_BT_IMAGE</term>
        /// <description>
        /// def FRAME_DEFAULT_FLAG = 0<br/>
        /// def FRAME_EOF = 2         ;额外的，无效的FRAME_SOF，帧数据缓冲区的头部被填满，超过最大上限，502键值<br/>
        /// def FRAME_SIZE_OVERFLOW = 4  ;帧数据缓冲区不是4096的倍数，不足时，进行填满。产生一个伪EOF<br/>
        /// def FRAME_MEMORY_OVERFLOW = 8 ;摄像机采集异常（例如光学畸变，暗光环境，三维设计不匹配）超过最大上限错误，导致数据停止传输<br/>
        /// def FRAME_OVERTIME = 16  ;传输超时错误<br/>
        /// </description> </item>
        /// <item>
        /// <term>
        /// LVM_BT_POINT_CLOUD
        /// </term>
        /// <description>
        /// def FRAME_DEFAULT_FLAG = 0<br/>
        /// def FRAME_SOF = 1; 帧数据缓冲区的头部被填充前两10线数据<br/>
        /// def FRAME_EOF = 2; 帧数据缓冲区最后十线数据填充满。<br/>
        /// def FRAME_SIZE_OVERFLOW = 4 ;帧数据缓冲区不是4096的倍数，不足时，进行填满。产生一个伪EOF<br/>
        /// def FRAME_MEMORY_OVERFLOW = 8 ; 软件缓冲区溢出<br/>
        /// def FRAME_OVERTIME = 16    , 每一帧数据传输超时约为；帧数据缓冲区的头部被填充前两10线数据<br/>
        /// </description>
        /// </item>
        /// <item>
        /// <term>
        /// LVM_BT_DEPTH_MAP
        /// </term>
        /// <description>
        /// def REMOTE_NOTIFICATION_READY = 0x001<br/>
        /// def REMOTE_NOTIFICATION_SOF = 0x002<br/>
        /// def REMOTE_NOTIFICATION_DATA = 0x003<br/>
        /// def REMOTE_NOTIFICATION_EOF = 0x004<br/>
        /// def REMOTE_NOTIFICATION_ERROR = 0x005<br/>
        /// </description>
        /// </item>
        /// <item>
        /// <term>
        /// LVM_BT_DEPTH_INTENSITY
        /// </term>
        /// <description>
        /// 亮度强度图数据为8位南瓜图数据，规模为W*H
        /// </description>
        /// </item>
        /// </list>
        /// </remarks>
        public enum fram_flag_t
        {
            /// <summary>第一线数据采集成功</summary>
            /// <remarks>
            /// 不出现：<br/>
            /// （1）A触发模式断开；<br/>
            /// （2）B触发模式断开；<br/>
            /// （3）掉线<br/>
            /// （4）活动挪移时行距加大
            /// </remarks>
            FRAME_DEFAULT_FLAG = 0x00,

            /// <summary>帧数据缓冲区的头部被填充前两10线数据</summary>
            FRAME_SOF = 0x01,

            /// <summary>帧数据缓冲区最后十线数据填充满</summary>
            /// <remarks>当出现错误1时，也会产生该标志位</remarks>
            FRAME_EOF = 0x02,

            /// <summary>帧数据缓冲区不是4096的倍数，不足时，进行填满，产生一个伪EOF</summary>
            FRAME_SIZE_OVERFLOW = 0x04,

            /// <summary>软件缓冲区溢出</summary>
            FRAME_MEMORY_OVERFLOW = 0x08,

            /// <summary>每一帧数据传输超时约为</summary>
            /// <remarks>
            /// 1.0， about （头，尾部为触发间隔的4倍）： 51200，300<br/>
            ///<para>2.0， about（4096/4/[40,20000]）： 1000，50</para>
            /// </remarks>
            FRAME_OVERTIME = 0x10
        }

        /// <summary>图像数据类型设置</summary>
        public enum grab_data_mode
        {
            /// <summary>同步方式获取图像</summary>
            GRAB_SYNC = 0,

            /// <summary>按照回调方式获取图像</summary>
            GRAB_ASYNC = 1
        }

        /// <summary>图像数据类型设置</summary>
        public enum grab_mode_t
        {
            /// <summary>No grab mode chosen; kept apart from the four real modes.</summary>
            NONE = -1,

            /// <summary>亮度图像</summary>
            IMAGE = 0,

            /// <summary>点云图像</summary>
            POINT_CLOUD = 1,

            /// <summary>点云和亮度转深度图</summary>
            DEPTH_MAP = 2,

            /// <summary>同时采集点云和深度图</summary>
            POINT_CLOUD_AND_DEPTH_MAP = 3
        }

        /// <summary>IO功能扩充</summary>
        public struct io_ctrl_t
        {
            /// <summary>摄像机IO引脚复用功能</summary>
            /// <remarks>IO_FUNC_INPUT 引脚仅用于触发信号输入，引脚功能无法复用，固定定位为"输入接收"模式；<br/>
            ///  IO_FUNC_GP_OUT 引脚无法输出触发信号；
            ///  该引脚可用频率较低的信号，且周期高于(5 + 4 / output_frequency)micro-second，该引脚作用需结合inverse设置；<br/>
            ///  IO_FUNC_TRIGGER 引脚无法作为触发输入信号端口；
            ///  输出Output实际是输出的触发信号，该引脚作用需结合output_mode和inverse二个枚举体设置，<br/>
            ///  输出触发信号周期最大是TRIGGER_PER_PAGE触发信号周期的（output_div_ratio+1）倍；<br/>
            ///  IO_FUNC_EXPOSURE          引脚用作曝光指示，该引脚作用需结合inverse枚举体设置，频率可高可低，但不能经过mask。
            ///  </remarks>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)CameraModel.mfio_t.IO_NUM)]
            public CameraModel.mfio_func_t[] function;

            /// <summary>摄像机IO引脚的终端阻抗设置</summary>
            /// <remarks>设置使用单端终端匹配和差分终端匹配，取值为0表示单端终端匹配，取值为1表示为差分终端匹配</remarks>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)CameraModel.mfio_t.IO_NUM)]
            public int[] termination;

            /// <summary>通用输出引脚GP_OUT的输出信号电平设置</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)CameraModel.mfio_t.IO_NUM)]
            public int[] gp_out_value;

            /// <summary>只能查询，不能设置通用输入引脚GPIO的电平</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)CameraModel.mfio_t.IO_NUM)]
            public int[] gp_in_value;

            /// <summary>
            /// This is a private double. Sequential layout gives it 8-byte alignment, so the
            /// offsets of the fields after it depend on its position after the four IO_NUM-sized
            /// int arrays. It cannot be set from outside the struct, but it has to stay here for
            /// encoder_mode and the following fields to line up.
            /// </summary>
            double encoder_resolution;

            /// <summary>编码器输入触发时的模式</summary>
            public CameraModel.encoder_mode_t encoder_mode;

            /// <summary>使能编码器AB信号翻转，不用外加取反芯片</summary>
            /// <remarks>0关闭，1使能</remarks>
            public int encoder_ab_inverse;

            /// <summary>使能编码器AB信号交换，不用交换电缆</summary>
            /// <remarks>0关闭，1使能</remarks>
            public int encoder_ab_reverse;

            /// <summary>使能编码器Z信号</summary>
            /// <remarks>0关闭，1使能</remarks>
            public int encoder_z_enable;

            /// <summary>Z信号正负极性控制</summary>
            /// <see cref="CameraModel.encoder_mode_t"/>
            public int encoder_z_swap;

            /// <summary>编码器信号工作模式</summary>
            public CameraModel.EncoderTypeEnum encoder_type;
        }

        /// <summary>中间件错误类型</summary>
        public enum lvm_error_type_t
        {
            /// <summary>
            /// These values are contiguous from 0 to 15, and native code compares them as plain
            /// ints. Renumbering or inserting a member changes how codes coming from the SDK are
            /// interpreted. This is a separate enum from error_code_t, so a CORRECT here is not
            /// interchangeable with error_code_t.CORRECT, even though both are 0.
            /// </summary>
            CORRECT = 0,
            /// <summary>
            /// Values 1 to 3 cover failures during device initialization and version queries.
            /// </summary>
            DEV_INIT_ERROR = 1,
            /// <summary>
            /// This is the failure to read the middleware version. Its value is 2.
            /// </summary>
            GET_MW_VERSION_ERROR = 2,
            /// <summary>
            /// This is the failure to read the firmware version. Its value is 3.
            /// </summary>
            GET_FW_VERSION_ERROR = 3,
            /// <summary>
            /// This is an input error. Its value is 4, and it is distinct from
            /// CALL_API_INPUT_ERROR, which is 9.
            /// </summary>
            INPUT_ERROR = 4,
            /// <summary>
            /// This is a failure while opening the device. Its value is 5.
            /// </summary>
            OPEN_DEV_ERROR = 5,
            /// <summary>
            /// Values 6 to 10 cover network, parameter-get, timeout, input and command-send
            /// failures during API calls.
            /// </summary>
            CALL_API_NET_ERROR = 6,
            /// <summary>
            /// This is a failure to fetch device parameters. Its value is 7.
            /// </summary>
            DEV_PARA_GET_FAILED_ERROR = 7,
            /// <summary>
            /// This is an API call that timed out. Its value is 8.
            /// </summary>
            CALL_API_TIMEOUT_ERROR = 8,
            /// <summary>
            /// This is an input error raised during an API call. Its value is 9.
            /// </summary>
            CALL_API_INPUT_ERROR = 9,
            /// <summary>
            /// This is a command that failed to send. Its value is 10.
            /// </summary>
            CMD_SEND_FAILED_ERROR = 10,
            /// <summary>
            /// This is a memory allocation failure. Its value is 11.
            /// </summary>
            MALLOC_ERROR = 11,
            /// <summary>
            /// This is a file operation failure. Its value is 12.
            /// </summary>
            FILE_OPERATE_ERROR = 12,
            /// <summary>
            /// Values 13 to 15 mark invalid parameters, one for each data kind: image, point cloud
            /// and depth map. They follow the same order as buf_type_t values 0 to 2.
            /// </summary>
            IMAGE_PARAM_INVALID_ERROR = 13,
            /// <summary>
            /// This marks invalid point cloud parameters. Its value is 14.
            /// </summary>
            PCLD_PARAM_INVALID_ERROR = 14,
            /// <summary>
            /// This is the highest value, 15. Any code outside 0 to 15 has no named member.
            /// </summary>
            DEPTH_PARAM_INVALID_ERROR = 15
        }

        /// <summary>摄像机事件回调</summary>
        /// <param name="dev">摄像机句柄，同一台摄像机的事件，多次事件处理时候，使用该句柄区分是哪一台摄像机。例如，如下回调类型lvm_event_cb_t，该参数为指向摄像机U16指针类型时，使用IntPtr对该参数进行声明</param>
        /// <param name="type">摄像机事件类型，根据Event的值判断，SDK是Information、Debug、Warning还是Error级别</param>
        /// <param name="code">事件码，用于定位事件，SDK对应LVM_ERROR_EVENT事件码值范围[40000, 40048]，可根据事件码查询LVM Camera SDK用户手册中错误对照码</param>
        /// <param name="log_info">事件log</param>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate void lvm_event_cb_t(IntPtr dev, CameraModel.lvm_event_type_t type, int code, string log_info);

        /// <summary>事件类型</summary>
        public enum lvm_event_type_t
        {
            /// <summary>信息事件</summary>
            LVM_INFO_EVENT = 0,

            /// <summary>硬件警告事件</summary>
            LVM_HW_WARNING_EVENT = 1,

            /// <summary>硬件错误事件</summary>
            LVM_HW_ERROR_EVENT = 2,

            /// <summary>一般警告事件</summary>
            LVM_WARNING_EVENT = 3,

            /// <summary>一般错误事件</summary>
            LVM_ERROR_EVENT = 4,

            /// <summary>调试事件</summary>
            LVM_DEBUG_EVENT = 5
        }

        /// <summary>数据帧回调</summary>
        /// <param name="dev">摄像机句柄</param>
        /// <param name="frame">图像帧指针</param>
        /// <param name="data">数据指针</param>
        /// <param name="lines">帧行数</param>
        /// <returns>0,正常/非0，异常</returns>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate int lvm_frame_cb_t(IntPtr dev, IntPtr frame, IntPtr data, int lines);

        /// <summary>数据包头</summary>
        public struct lvm_frame_head_t
        {
            /// <summary>帧计数</summary>
            public int fid;
            /// <summary>扫描光条计数</summary>
            public int sid;
            /// <summary>时间戳</summary>
            public UInt32 time_stamp;
            /// <summary>宽度</summary>
            public UInt32 width;
            /// <summary>高度</summary>
            public UInt32 height;
            /// <summary>丢失的总行数</summary>
            public UInt32 lost_lines;
            /// <summary>帧的最小触发间隔</summary>
            public UInt32 trigger_min_interval;
            /// <summary>帧的最大触发间隔</summary>
            public UInt32 trigger_max_interval;
            /// <summary>标志位</summary>
            public UInt32 flags;
        }

        /// <summary>图像数据格式</summary>
        public enum lvm_image_format_t
        {
            /// <summary>
            /// The values 0 to 3 alternate between single-channel and RGB, 16-bit first and then
            /// 8-bit. An even value means single-channel and an odd value means RGB.
            /// </summary>
            LVM_IMAGE_FORMAT_16BIT_USHORT = 0,
            /// <summary>
            /// This is 16 bits per channel with RGB channels.
            /// </summary>
            LVM_IMAGE_FORMAT_16BITRGB_USHORT = 1,
            /// <summary>
            /// This is 8 bits per sample with a single channel.
            /// </summary>
            LVM_IMAGE_FORMAT_8BIT_UCHAR = 2,
            /// <summary>
            /// This is 8 bits per channel with RGB channels. It is the highest value.
            /// </summary>
            LVM_IMAGE_FORMAT_8BITRGB_UCHAR = 3
        }

        /// <summary>亮度图数据结构</summary>
        public struct lvm_image_t
        {
            /// <summary>数据包头内容</summary>
            public lvm_frame_head_t head;

            /// <summary>图像数据起始指针</summary>
            public IntPtr data;
        }

        /// <summary>激光线的x、y坐标信息</summary>
        public struct lvm_laser_line_t
        {
            /// <summary>横向数组指针，数组元素值的范围[0，65535]，指向有效值位置，X值中-1为无效数据</summary>
            /// <remarks>数组元素类型为unsigned short，nullptr时该参数无效</remarks>
            public IntPtr position_x;
            /// <summary>纵向数组指针，数组元素值的范围[0，65535]，指向有效值位置，Y值中-1为无效数据</summary>
            /// <remarks>数组元素类型为unsigned short，nullptr时该参数无效</remarks>
            public IntPtr position_y;
            /// <summary>根据X、Y值在unsigned char指针指向的RGB图像中找出的象素值点的颜色的数组指针</summary>
            /// <remarks>数组元素类型为unsigned char，nullptr时该参数无效</remarks>
            public IntPtr color;
            /// <summary>表示探测置信度</summary>
            public float score;
            /// <summary>radon探测结果采集校验参数表数</summary>
            public int position_valid;
        }

        /// <summary>一帧数据的完整时间是指从采集到上传到上位机的时间记录，单位是纳秒，测试数据是处理图像数据的采集时间戳</summary>
        public struct lvm_metadata_t
        {
            /// <summary>设备IP</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.SDK_SN_LEN)]
            public String ip;

            /// <summary>SDK按照摄像机固件版本、摄像机型号选择SDK的型号工作</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.SDK_DEVICE_NAME_LEN)]
            public String model;

            /// <summary>设备SN号</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.SDK_SN_LEN)]
            public String sn;

            /// <summary>时间戳</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
            public String time;

            /// <summary>固件版本号</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.FW_VERSION_LEN)]
            public String fw_version;

            /// <summary>中间件版本号</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.SW_VERSION_LEN)]
            public String sw_version;

            /// <summary>SDK释出版本号</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.FW_VERSION_LEN)]
            public String sdk_version;

            /// <summary>曝光时间，对应键值为摄像机GENICAM中的3268（ExposureTimeAbs）参数</summary>
            public int exposure_time;

            /// <summary>增益参数，对应键值为摄像机GENICAM中的621（ExposureTimeAbs）参数</summary>
            public int gain;

            /// <summary>传感器增益偏置</summary>
            public int gain_offset;

            /// <summary>激光功率</summary>
            public int laser_power;

            /// <summary>反射阈值</summary>
            public int laser_intensity_thresh;

            /// <summary>XY向滤波功能，对应键值为摄像机GENICAM中的102（DefectivePixelFilterEnabled）参数</summary>
            public int filter_enable_status;

            /// <summary>控制水平方向滤波程度，值的范围为（0-50），值越大滤波程度越强</summary>
            public Double filter_sigmah;

            /// <summary>控制垂直方向滤波程度，值的范围为（0-50），值越大滤波程度越强</summary>
            public Double filter_sigmav;

            /// <summary>图像捕获的触发模式 1：软件 2：硬件 3：编码器</summary>
            public int trigger_src;

            /// <summary>用于点云过滤最小的个数，触发一帧数据中点云的个数</summary>
            public int points_of_line;

            /// <summary>做深度图时有效数据行数</summary>
            public int grab_lines;

            /// <summary>X轴的刻度</summary>
            public Double x_scale;

            /// <summary>Y轴的刻度</summary>
            public Double y_scale;

            /// <summary>Z轴的刻度</summary>
            public Double z_scale;

            /// <summary>X轴的偏移</summary>
            public Double x_offset;

            /// <summary>Y轴的偏移</summary>
            public Double y_offset;

            /// <summary>Z轴的偏移</summary>
            public Double z_offset;

            /// <summary>采集区间X起点</summary>
            public float x_min;

            /// <summary>采集区间X终点</summary>
            public float x_max;

            /// <summary>最大插值距离</summary>
            public int interpolation_len_max;

            /// <summary>上边界（由HDR产生）</summary>
            public int top_edge;
            /// <summary>下边界（由HDR产生）</summary>
            public int bot_edge;

            /// <summary>帧率</summary>
            public int fps;

            /// <summary>帧计数</summary>
            public int fid;
            /// <summary>扫描光条计数</summary>
            public int sid;
            /// <summary>时间戳</summary>
            public UInt32 time_stamp;
            /// <summary>丢失的总行数</summary>
            public UInt32 lost_lines;
            /// <summary>帧的最小触发间隔</summary>
            public UInt32 trigger_min_interval;
            /// <summary>帧的最大触发间隔</summary>
            public UInt32 trigger_max_interval;
            ///<summary>视位标记</summary>
            public UInt32 flags;
            /// <summary>J28温度</summary>
            public float temperature_j28;
            /// <summary>J29温度</summary>
            public float temperature_j29;
            /// <summary>J30温度</summary>
            public float temperature_j30;
        }

        /// <summary>参数名称枚举值</summary>
        public enum lvm_param_type_t
        {
            /// <summary>相机静态参数</summary>
            LVM_DEV_INFO_PARAM = 0, // fixed parameter

            /// <summary>相机工作时使用的参数</summary>
            LVM_CONFIG_PARAM,

            /// <summary>
            /// This member has no explicit value, so it takes 2 from the implicit numbering that
            /// follows LVM_CONFIG_PARAM = 1. Inserting a member above it would shift this value and
            /// every value after it.
            /// </summary>
            LVM_DEPTH_MAP_PARAM,
            /// <summary>
            /// This takes the implicit value 3.
            /// </summary>
            LVM_CALIB_PARAM,
            /// <summary>
            /// This takes the implicit value 4.
            /// </summary>
            LVM_LASER_PARAM,

            /// <summary>捕获模式，尽量避免使用，可通过sdk函数和工具使用即可。</summary>
            LVM_CAPTURE_PARAM,

            /// <summary>
            /// This takes the implicit value 6. In para_t, the bit flag for the same kind is 1
            /// &lt;&lt; 6.
            /// </summary>
            LVM_IO_CTRL_PARAM,
            /// <summary>
            /// This takes the implicit value 7, which matches PARA_TEMPER_CTRL = 1 &lt;&lt; 7. From
            /// DEV_INFO through TEMPER_CTRL, every value here equals the bit position of the
            /// matching para_t flag. For example, LVM_CONFIG_PARAM is 1 and PARA_CONFIG is 1
            /// &lt;&lt; 1.
            /// </summary>
            LVM_TEMPER_CTRL_PARAM,

            /// <summary>
            /// This takes the implicit value 8. para_t bit 8 is PARA_GRAB_DATA, not a profile flag,
            /// so the index-to-bit correspondence stops here.
            /// </summary>
            LVM_PROFILE_PARAM
        }

        /// <summary>存储点云数据指针，用于lvm_grab_sync_param结果使用</summary>
        public struct lvm_point_cloud_t
        {
            /// <summary>数据包头内容</summary>
            public lvm_frame_head_t head;

            /// <summary>点云数据起始指针</summary>
            /// <remarks>内存组织方式为一维数组，数组元素类型请查看该回调函数的data参数<br/>
            /// 长度为W乘以L乘以【递增数值+depth_map_param.interpolation_len_max】再加{L}，
            /// 需要先获取参数值，否则用户无法分配内容</remarks>
            public IntPtr p;

            /// <summary>中间件内部3D案例投影数组（只有depth_map_param.z_min大于0时才有效）<br/>
            /// 长度为depth_map_param.z_min/depth_map_param.z_scale的有效值，包含z值无效、x和y轴对应值有效确定存储<br/>
            /// 仅供C++接口调用，C#接口无法使用</summary>
            public IntPtr dm;

            /// <summary>按行点云发送模式下，灰度图数据起始指针</summary>
            /// <remarks>内存组织方式是二维数组：L行W列，该数组元素为无符号16位整型</remarks>
            /// <pre>若该值为NULL，表示该字段不需要</pre>
            public IntPtr instensity_img;
        }

        /// <summary>存储点云数据的数组元素</summary>
        public struct lvm_point_t
        {
            /// <summary>保留值</summary>
            public int reserved;

            /// <summary>点云X轴绝对坐标值</summary>
            public float x;

            /// <summary>点云Y轴绝对坐标值</summary>
            public float y;

            /// <summary>点云Z轴绝对坐标值</summary>
            public float z;
        }

        /// <summary>点云高度校正参数</summary>
        public struct lvm_profile_param_t
        {
            /// <summary>
            /// All fields of this struct are private, so it can only be filled in by marshaling
            /// from native memory. Their order sets the layout: three ints followed by four floats,
            /// all four bytes wide, with no padding.
            /// </summary>
            private int profile_enable;
            /// <summary>
            /// This is a 0/1 switch, per its own comment. It is an int, so it takes four bytes and
            /// not one.
            /// </summary>
            private int x_flip;        //镜像翻转,""0" 关闭，"1" 开启X正方向反转"",,""
            /// <summary>
            /// This is a 0/1 switch stored as an int, the same as x_flip.
            /// </summary>
            private int z_flip;        //""镜像翻转,""0" 关闭，"1" 开启Y正方向反转"",,""
            /// <summary>
            /// x_offset starts the run of four floats. It follows three ints, so no padding comes
            /// before it.
            /// </summary>
            private float x_offset;     //""X轴偏移校正量"",,""
            /// <summary>
            /// This is a height offset correction, stored as a four-byte float.
            /// </summary>
            private float z_offset;     //""高度偏移校正量"",,""
            /// <summary>
            /// This is a scale factor, stored as a four-byte float.
            /// </summary>
            private float height_correction_scale;      //""高度校正系数"",,""
            /// <summary>
            /// This is the last field. The struct is 7 * 4 = 28 bytes in total.
            /// </summary>
            private float z_new_offset;      //""补偿定位坐标"",,""
        }

        /// <summary>摄像机固件升级状态回调</summary>
        /// <param name="dev">摄像机句柄，同一台摄像机的事件，多次事件处理时候，使用该句柄区分是哪一台摄像机。例如，如下回调类型lvm_query_upgrade_progress_cb_t，该参数为指向摄像机指针类型时，使用IntPtr 对该参数进行声明</param>
        /// <param name="status">1~7，对应状态的状态值详见lvm_upgrade_status_t</param>
        /// <param name="progress">升级百分比</param>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate void lvm_query_upgrade_progress_cb_t(IntPtr dev, CameraModel.lvm_upgrade_status_t status, int progress);

        /// <summary>场景参数</summary>
        public struct lvm_scene_param_t
        {
            /// <summary>场景使能</summary>
            public int enable;

            /// <summary>场景位置</summary>
            public int pos;

            /// <summary>场景标志</summary>
            public int scene_flag;

            /// <summary>场景名称</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.SCENE_NAME_LEN)]
            public String scene_name;

            /// <summary>场景描述</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CameraModel.SCENE_DESCRIBE_LEN)]
            public String scene_describe;
        }

        /// <summary>温度控制参数</summary>
        public struct lvm_temper_ctrl_t
        {
            /// <summary>
            /// These are private fields, so the struct can only be filled in by marshaling. Under
            /// the default ANSI char set, a char field marshals as a single byte and not as the
            /// two-byte C# char. The Int16 that follows has 2-byte alignment, so one padding byte
            /// comes after this field.
            /// </summary>
            private char enable;
            /// <summary>
            /// valid_min_value through work_max_value are four consecutive Int16 fields with no
            /// padding between them. Values are limited to -32768 to 32767.
            /// </summary>
            private Int16 valid_min_value;
            /// <summary>
            /// This is the upper bound of the valid range. It is an Int16.
            /// </summary>
            private Int16 valid_max_value;
            /// <summary>
            /// This is the lower bound of the working range. It is an Int16.
            /// </summary>
            private Int16 work_min_value;
            /// <summary>
            /// This is the upper bound of the working range. It is an Int16.
            /// </summary>
            private Int16 work_max_value;
            /// <summary>
            /// This is a one-byte char under ANSI marshaling. The float after it needs 4-byte
            /// alignment, so three padding bytes are inserted here.
            /// </summary>
            private char temperature_control_mode;
            /// <summary>
            /// temperature_high and temperature_low are floats on 4-byte boundaries. The padding
            /// before them depends on both char fields staying one byte wide.
            /// </summary>
            private float temperature_high;
            /// <summary>
            /// This is the last field. Changing either char to a wider type would change the
            /// struct's size and all of these offsets.
            /// </summary>
            private float temperature_low;
        }

        /// <summary>摄像机升级状态，对应lvm_query_upgrade_progress_cb_t回调参数status的统计值</summary>
        public enum lvm_upgrade_status_t
        {
            /// <summary>升级没有开始</summary>
            UPGRADE_UNRUN_STATUS = 0,

            /// <summary>摄像机中间件开始升级</summary>
            UPGRADE_STARTING_STATUS = 1,

            /// <summary>对原有固件进行验证</summary>
            UPGRADE_PREV_VERIF_STATUS = 2,

            /// <summary>开始清除原有固件</summary>
            UPGRADE_CLEAR_STATUS = 3,

            /// <summary>开始写入新固件</summary>
            UPGRADE_WRITE_FW_STATUS = 4,

            /// <summary>对写入的新固件进行验证</summary>
            UPGRADE_AFTER_VERIF_STATUS = 5,

            /// <summary>即将完成升级</summary>
            UPGRADE_ENDING_STATUS = 6,

            /// <summary>延时启动等待，摄像机按照新的固件启动</summary>
            UPGRADE_REBOOTING_STATUS = 7,

            /// <summary>摄像机永久性待机，等待有效带宽申请条件，</summary>
            UPGRADE_UNACTIVE_STATUS = 8,

            /// <summary>激活摄像机补丁文件固件验证成功</summary>
            UPGRADE_SUCCESS_STATUS = 9,

            /// <summary>激活摄像机补丁文件固件有问题，丢弃补丁文件固件状态</summary>
            UPGRADE_FAILED_STATUS = 10
        }

        /// <summary>MFIO引脚功能</summary>
        public enum mfio_func_t
        {
            /// <summary>IN引脚仅用于触发信号输入</summary>
            IO_FUNC_INPUT = 0,

            /// <summary>引脚静态用于GPIO控制</summary>
            /// <remarks>此时引脚无法输出触发信号，输出功能仅用于静态输出</remarks>
            IO_FUNC_GP_OUT = 1,

            /// <summary>引脚动态用于触发信号输出，该引脚功能无法复用</summary>
            IO_FUNC_TRIGGER = 2,

            /// <summary>引脚用于曝光输出</summary>
            IO_FUNC_EXPOSURE = 3
        }

        /// <summary>MUI引脚名称</summary>
        public enum mfio_t
        {
            /// <summary>DIO1引脚</summary>
            IO_DIO1 = 0,
            /// <summary>DIO2引脚</summary>
            IO_DIO2 = 1,
            /// <summary>OUT引脚</summary>
            IO_OUT = 2,
            /// <summary>OUT2引脚</summary>
            IO_OUT2 = 3,

            /// <summary>引脚数量</summary>
            IO_NUM = 4
        }

        /// <summary>控制参数的类型标志</summary>
        public enum para_t
        {
            /// <summary>设备静态参数，包括版本文件等，不可更改参数</summary>
            PARA_DEV_INFO = 1,

            /// <summary>相机工作过程中配置的参数</summary>
            PARA_CONFIG = (1 << 1),

            /// <summary>深度轮廓图配置时使用的静态参数</summary>
            PARA_DEPTH_MAP = (1 << 2),

            /// <summary>相机实时使用的校准参数，时时使用并且记录在上位机上</summary>
            PARA_CALIB = (1 << 3),

            /// <summary>摄像机光源器件参数</summary>
            PARA_LASER = (1 << 4),

            /// <summary>摄像机工作的模式，触发模式，采集模式、IO模式，采集数据模式（点云和深度）,尽量避免使用，使用对应的接口代替</summary>
            PARA_CAPTURE = (1 << 5),
            /// <summary>摄像机输入输出相关参数</summary>
            PARA_IO_CTRL = (1 << 6),
            /// <summary>摄像机内部温度控制相关参数</summary>
            PARA_TEMPER_CTRL = (1 << 7),
            /// <summary>摄像机图像数据类型</summary>
            PARA_GRAB_DATA = (1 << 8)
        }

        /// <summary>摄像机脉冲信号类型</summary>
        public enum trigger_type_t
        {
            /// <summary>摄像机硬件IN引脚</summary>
            LVM_TRIGGER_TRIG_EN = 0,
            /// <summary>A相编码器信号触发</summary>
            LVM_TRIGGER_ECODER_A,
            /// <summary>B相编码器信号触发</summary>
            LVM_TRIGGER_ECODER_B,
            /// <summary>A相和B相边沿触发</summary>
            LVM_TRIGGER_ECODER_AB,
            /// <summary>EXTERN计时器触发</summary>
            LVM_TRIGGER_TIME_TRIGGER,
            /// <summary>摄像机IO引脚DIO1脉冲信号触发</summary>
            LVM_TRIGGER_DIO1,
            /// <summary>摄像机IO引脚DIO2脉冲信号触发</summary>
            LVM_TRIGGER_DIO2
        };
    }
}
